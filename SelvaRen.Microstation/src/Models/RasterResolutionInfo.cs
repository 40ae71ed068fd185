/*
 * Pairs a model name with the rasters listed as not resolving.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class RasterResolutionInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> NonResolvingRasters { get; set; }
    }
}
