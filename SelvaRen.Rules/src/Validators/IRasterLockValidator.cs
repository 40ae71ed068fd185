using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="RasterLockValidator"/>.
    /// </summary>
    public interface IRasterLockValidator
    {
        (bool result, string message) ValidateRasterLock(IEnumerable<RasterLockInfo> rasters, bool expectedLockValue);
    }
}
