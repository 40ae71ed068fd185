using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="RasterPathValidator"/>.
    /// </summary>
    public interface IRasterPathValidator
    {
        (bool result, string message) ValidateRasterPaths(IEnumerable<RasterPathInfo> rasters, string requiredDriveLetter);
    }
}
