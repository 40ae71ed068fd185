/*
 * Pairs one element id with a tag name.
 */
namespace SelvaRen.Microstation.Models
{
    public class TagElement
    {
        public long ElementId { get; set; }
        public string TagName { get; set; }
    }
}
