/*
 * Records one cell's name and element id, and the model that holds it.
 */
namespace SelvaRen.Microstation.Models
{
    public class CellInfo
    {
        public string CellName { get; set; }
        public long ElementId { get; set; }
        public string ModelName { get; set; }
    }
}
