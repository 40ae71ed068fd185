/*
 * Holds the ModelAccuracyInfo entries for models whose precision format is reported as incorrect.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class WorkingUnitsAccuracyInfo
    {
        public IReadOnlyList<ModelAccuracyInfo> ModelsWithIncorrectAccuracy { get; set; }
    }
}
