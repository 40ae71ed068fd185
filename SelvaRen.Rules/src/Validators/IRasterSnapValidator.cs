using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="RasterSnapValidator"/>.
    /// </summary>
    public interface IRasterSnapValidator
    {
        (bool result, string message) ValidateRasterSnap(IEnumerable<RasterSnapInfo> rasters, bool expectedSnapValue);
    }
}
