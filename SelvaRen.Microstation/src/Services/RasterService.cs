/*
 * Checks every model in a MicroStation design file for raster attachments that break a rule. The
 * rules are an attachment that will not resolve, a lock or snap flag that differs from the
 * expected value, a saved path without the required drive prefix, and a saved path without a
 * required folder text. Each public method unwraps the DgnFileAdapter, walks the file's model
 * index and loads each model as a root model. It then hands the model to a private helper that
 * returns the offending raster names or paths. A model with at least one hit becomes one result
 * record holding its name and that list; models with none are left out of the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;
using SelvaRen.Microstation.Adapters;

namespace SelvaRen.Microstation.Services
{
    public class RasterService : IRasterService
    {
        /// <summary>
        /// Set once by the constructor and never null afterwards.
        /// </summary>
        private readonly IDesignFileService _designFileService;

        public RasterService(IDesignFileService designFileService)
        {
            _designFileService = designFileService ?? throw new ArgumentNullException(nameof(designFileService));
        }

        /// <summary>
        /// Reports, per model, the saved file names of raster attachments whose location cannot be
        /// resolved. The result is an empty list when every raster resolves or the file has no
        /// models.
        /// </summary>
        public IEnumerable<RasterResolutionInfo> GetNonResolvingRasters(ICADFile file)
        {
            // The DgnFileAdapter cast gives access to the wrapped DgnFile; any other ICADFile
            // implementation throws ArgumentException before any model is read.
            if (!(file is DgnFileAdapter dgnAdapter))
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            
            var dgnFile = dgnAdapter.OriginalFile;
            var models = dgnFile.GetModelIndexCollection();

            var nonResolvingRasters = new List<RasterResolutionInfo>();
            foreach (var model in models)
            {
                // Null entries in the model index are skipped rather than loaded.
                if (model == null) continue;
                
                // The load status returned through the out parameter is discarded; the loaded
                // model is used as returned.
                var dgnModel = dgnFile.LoadRootModelById(out _, model.Id);
                var missingRasters = GetNonResolvingRastersInModel(dgnModel);
                // Only models with hits get a record, so a file of three models where one holds a
                // broken raster yields a single entry.
                if (missingRasters.Any())
                {
                    nonResolvingRasters.Add(new RasterResolutionInfo
                    {
                        ModelName = dgnModel.ModelName,
                        NonResolvingRasters = missingRasters
                    });
                }
            }

            return nonResolvingRasters;
        }

        /// <summary>
        /// Same model walk as GetNonResolvingRasters, but it collects rasters whose locked flag
        /// differs from expectedLockValue.
        /// </summary>
        public IEnumerable<RasterLockInfo> GetRastersWithIncorrectLock(ICADFile file, bool expectedLockValue)
        {
            if (!(file is DgnFileAdapter dgnAdapter))
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            
            var dgnFile = dgnAdapter.OriginalFile;
            var models = dgnFile.GetModelIndexCollection();

            var rastersWithIncorrectLock = new List<RasterLockInfo>();
            foreach (var model in models)
            {
                if (model == null) continue;
                
                var dgnModel = dgnFile.LoadRootModelById(out _, model.Id);
                var lockRasters = GetRastersWithIncorrectLockInModel(dgnModel, expectedLockValue);
                if (lockRasters.Any())
                {
                    rastersWithIncorrectLock.Add(new RasterLockInfo
                    {
                        ModelName = dgnModel.ModelName,
                        RastersWithIncorrectLock = lockRasters
                    });
                }
            }

            return rastersWithIncorrectLock;
        }

        /// <summary>
        /// Same model walk, collecting rasters whose saved path does not start with the required
        /// drive.
        /// </summary>
        public IEnumerable<RasterPathInfo> GetRastersWithIncorrectPath(ICADFile file, string requiredDriveLetter)
        {
            if (!(file is DgnFileAdapter dgnAdapter))
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            
            var dgnFile = dgnAdapter.OriginalFile;
            var models = dgnFile.GetModelIndexCollection();

            var rastersWithIncorrectPath = new List<RasterPathInfo>();
            foreach (var model in models)
            {
                if (model == null) continue;
                
                var dgnModel = dgnFile.LoadRootModelById(out _, model.Id);
                var pathRasters = GetRastersWithIncorrectPathInModel(dgnModel, requiredDriveLetter);
                if (pathRasters.Any())
                {
                    rastersWithIncorrectPath.Add(new RasterPathInfo
                    {
                        ModelName = dgnModel.ModelName,
                        RastersWithIncorrectPath = pathRasters
                    });
                }
            }

            return rastersWithIncorrectPath;
        }

        /// <summary>
        /// Same model walk, collecting rasters whose snappable flag differs from expectedSnapValue.
        /// </summary>
        public IEnumerable<RasterSnapInfo> GetRastersWithIncorrectSnap(ICADFile file, bool expectedSnapValue)
        {
            if (!(file is DgnFileAdapter dgnAdapter))
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            
            var dgnFile = dgnAdapter.OriginalFile;
            var models = dgnFile.GetModelIndexCollection();

            var rastersWithIncorrectSnap = new List<RasterSnapInfo>();
            foreach (var model in models)
            {
                if (model == null) continue;
                
                var dgnModel = dgnFile.LoadRootModelById(out _, model.Id);
                var snapRasters = GetRastersWithIncorrectSnapInModel(dgnModel, expectedSnapValue);
                if (snapRasters.Any())
                {
                    rastersWithIncorrectSnap.Add(new RasterSnapInfo
                    {
                        ModelName = dgnModel.ModelName,
                        RastersWithIncorrectSnap = snapRasters
                    });
                }
            }

            return rastersWithIncorrectSnap;
        }

        /// <summary>
        /// Same model walk, collecting rasters whose saved path does not contain requiredFolder
        /// anywhere.
        /// </summary>
        public IEnumerable<RasterFolderInfo> GetRastersWithoutFolder(ICADFile file, string requiredFolder)
        {
            if (!(file is DgnFileAdapter dgnAdapter))
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            
            var dgnFile = dgnAdapter.OriginalFile;
            var models = dgnFile.GetModelIndexCollection();

            var rastersWithoutFolder = new List<RasterFolderInfo>();
            foreach (var model in models)
            {
                if (model == null) continue;
                
                var dgnModel = dgnFile.LoadRootModelById(out _, model.Id);
                var folderRasters = GetRastersWithoutFolderInModel(dgnModel, requiredFolder);
                if (folderRasters.Any())
                {
                    rastersWithoutFolder.Add(new RasterFolderInfo
                    {
                        ModelName = dgnModel.ModelName,
                        RastersWithoutFolder = folderRasters
                    });
                }
            }

            return rastersWithoutFolder;
        }

        /// <summary>
        /// Looks only at RasterFrameElement among the model's graphic elements; other element types
        /// are ignored. A mismatching raster is reported by its logical name, and an empty logical
        /// name is reported as "No Logical Name" so that the entry stays readable.
        /// </summary>
        private static List<string> GetRastersWithIncorrectLockInModel(DgnModel model, bool expectedLockValue)
        {
            var rastersWithIncorrectLock = new List<string>();
            foreach (var element in model.GetGraphicElements())
            {
                if (element is RasterFrameElement rasterElement)
                {
                    if (rasterElement.LockedState != expectedLockValue)
                    {
                        rastersWithIncorrectLock.Add(rasterElement.LogicalName == "" ? "No Logical Name" : rasterElement.LogicalName);
                    }
                }
            }
            return rastersWithIncorrectLock;
        }

        /// <summary>
        /// Each raster with an attach moniker is asked to resolve its location, and any status
        /// other than Success counts as missing. Rasters with no moniker are not reported here.
        /// </summary>
        private List<string> GetNonResolvingRastersInModel(DgnModel model)
        {
            var missingRasters = new List<string>();
            foreach (var element in model.GetGraphicElements())
            {
                if (element is RasterFrameElement rasterElement)
                {
                    var moniker = rasterElement.GetAttachMoniker();
                    if (moniker != null)
                    {
                        // Only the status decides the outcome; the resolved location that is
                        // returned is not used.
                        moniker.ResolveLocation(out var status);
                        if (status != StatusInt.Success)
                        {
                            // The saved file name is reported because a resolved path does not
                            // exist; a null name becomes "No Path".
                            missingRasters.Add(moniker.SavedFileName ?? "No Path");
                        }
                    }
                }
            }
            return missingRasters;
        }

        /// <summary>
        /// Checks that the saved path begins with requiredDriveLetter, compared case-insensitively.
        /// This is a prefix test, so "p:" matches "P:\Images\a.tif". A bare letter such as "P"
        /// stands for its drive and is tested as "P:", so a relative path like "Plans\a.tif" is
        /// reported.
        /// </summary>
        private List<string> GetRastersWithIncorrectPathInModel(DgnModel model, string requiredDriveLetter)
        {
            var rastersWithIncorrectPath = new List<string>();
            // Only a one-character value gets the colon appended. A longer value such as "P:\" is
            // used unchanged, so the backslash then becomes part of the required prefix.
            var drivePrefix = requiredDriveLetter.Length == 1 ? requiredDriveLetter + ":" : requiredDriveLetter;
            foreach (var element in model.GetGraphicElements())
            {
                if (element is RasterFrameElement rasterElement)
                {
                    string filePath = rasterElement.GetAttachMoniker()?.SavedFileName ?? string.Empty;
                    
                    // An empty path, or a raster with no attach moniker, fails this test for any
                    // non-empty prefix and is reported as "No Path". An empty requiredDriveLetter
                    // matches every path, so nothing is reported.
                    if (!filePath.StartsWith(drivePrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        rastersWithIncorrectPath.Add(string.IsNullOrEmpty(filePath) ? "No Path" : filePath);
                    }
                }
            }
            return rastersWithIncorrectPath;
        }

        /// <summary>
        /// Mirrors the lock check but compares SnappableState, and reports names the same way, with
        /// "No Logical Name" for an empty logical name.
        /// </summary>
        private List<string> GetRastersWithIncorrectSnapInModel(DgnModel model, bool expectedSnapValue)
        {
            var rastersWithIncorrectSnap = new List<string>();
            foreach (var element in model.GetGraphicElements())
            {
                if (element is RasterFrameElement rasterElement)
                {
                    if (rasterElement.SnappableState != expectedSnapValue)
                    {
                        rastersWithIncorrectSnap.Add(rasterElement.LogicalName == "" ? "No Logical Name" : rasterElement.LogicalName);
                    }
                }
            }
            return rastersWithIncorrectSnap;
        }

        /// <summary>
        /// Tests whether requiredFolder appears anywhere in the saved path, ignoring case. The
        /// match is not bounded by separators, so "rasters" matches both "P:\Job\Rasters\a.tif" and
        /// "P:\OldRasters2\a.tif". An empty requiredFolder is found at index 0 in every path, so
        /// nothing is reported.
        /// </summary>
        private List<string> GetRastersWithoutFolderInModel(DgnModel model, string requiredFolder)
        {
            var rastersWithoutFolder = new List<string>();
            foreach (var element in model.GetGraphicElements())
            {
                if (element is RasterFrameElement rasterElement)
                {
                    // A raster without an attach moniker gets an empty path, which fails the test
                    // for any non-empty folder.
                    string filePath = rasterElement.GetAttachMoniker()?.SavedFileName ?? string.Empty;
                    if (filePath.IndexOf(requiredFolder, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        // Empty paths are reported as "No Path" so that the entry is not blank.
                        rastersWithoutFolder.Add(string.IsNullOrEmpty(filePath) ? "No Path" : filePath);
                    }
                }
            }
            return rastersWithoutFolder;
        }
    }
}
