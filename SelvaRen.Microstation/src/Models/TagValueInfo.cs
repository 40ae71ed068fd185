/*
 * Records one tag's name and value, with the element id and model it belongs to.
 */
namespace SelvaRen.Microstation.Models
{
    public class TagValueInfo
    {
        public long ElementId { get; set; }
        public string ModelName { get; set; }
        public string TagName { get; set; }
        public string TagValue { get; set; }
    }
}
