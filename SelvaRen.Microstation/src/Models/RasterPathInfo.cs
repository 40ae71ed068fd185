/*
 * Pairs a model name with the rasters listed as having an incorrect path.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class RasterPathInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> RastersWithIncorrectPath { get; set; }
    }
}
