/*
 * Pairs a model name with the rasters listed as having an incorrect lock.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class RasterLockInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> RastersWithIncorrectLock { get; set; }
    }
}
