using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="RasterResolutionValidator"/>.
    /// </summary>
    public interface IRasterResolutionValidator
    {
        (bool result, string message) ValidateRasterResolution(IEnumerable<RasterResolutionInfo> rasters, bool allowNonResolvingRasters);
    }
}
