/*
 * Holds the list of ModelSubUnitInfo entries, from the rules models, for models whose sub unit is
 * incorrect.
 */
using SelvaRen.Rules.Models;
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class WorkingUnitSubInfo
    {
        public IReadOnlyList<ModelSubUnitInfo> ModelsWithIncorrectSubUnit { get; set; }
    }
}
