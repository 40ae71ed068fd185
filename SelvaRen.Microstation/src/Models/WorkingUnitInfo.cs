/*
 * Holds the list of ModelUnitInfo entries for models whose master unit is reported as incorrect.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class WorkingUnitInfo
    {
        public IReadOnlyList<ModelUnitInfo> ModelsWithIncorrectUnit { get; set; }
    }
}
