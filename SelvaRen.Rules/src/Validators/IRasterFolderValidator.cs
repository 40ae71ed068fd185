using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="RasterFolderValidator"/>.
    /// </summary>
    public interface IRasterFolderValidator
    {
        (bool result, string message) ValidateRasterFolders(IEnumerable<RasterFolderInfo> rasters, string requiredFolder);
    }
}
