/*
 * Pairs a model name with the rasters listed as having no folder.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class RasterFolderInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> RastersWithoutFolder { get; set; }
    }
}
