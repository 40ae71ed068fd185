/*
 * Pairs a model name with the rasters listed as having an incorrect snap.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class RasterSnapInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> RastersWithIncorrectSnap { get; set; }
    }
}
