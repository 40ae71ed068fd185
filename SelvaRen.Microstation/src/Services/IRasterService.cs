/*
 * Declares the raster attachment checks on a design file, each returning a sequence of records.
 * Four of them compare against an expected value passed in: a lock flag, a snap flag, a drive
 * letter or a folder. GetNonResolvingRasters takes only the file.
 */
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// The checks of <see cref="RasterService"/>.
    /// </summary>
    public interface IRasterService
    {
        IEnumerable<RasterResolutionInfo> GetNonResolvingRasters(ICADFile file);
        IEnumerable<RasterLockInfo> GetRastersWithIncorrectLock(ICADFile file, bool expectedLockValue);
        IEnumerable<RasterPathInfo> GetRastersWithIncorrectPath(ICADFile file, string requiredDriveLetter);
        IEnumerable<RasterSnapInfo> GetRastersWithIncorrectSnap(ICADFile file, bool expectedSnapValue);
        IEnumerable<RasterFolderInfo> GetRastersWithoutFolder(ICADFile file, string requiredFolder);
    }
}
