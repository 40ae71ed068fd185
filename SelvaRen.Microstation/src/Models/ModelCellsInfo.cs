/*
 * Groups CellInfo records under a model name. Cells starts as an empty list, so entries can be
 * added without creating one.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ModelCellsInfo
    {
        public string ModelName { get; set; }
        public List<CellInfo> Cells { get; set; } = new List<CellInfo>();
    }
}
