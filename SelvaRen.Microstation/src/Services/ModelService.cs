using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.DgnPlatformNET;
using Bentley.Interop.MicroStationDGN;
using SelvaRen.Microstation.Adapters;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Rules.Models;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// Provides model-related operations for DGN files, including color table extraction,
    /// model descriptions, references, and sheet validations.
    /// </summary>
    public class ModelService : IModelService
    {
         private readonly IDesignFileService _designFileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelService"/> class.
        /// </summary>
        /// <param name="designFileService">Service for interacting with DGN files.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="designFileService"/> is null.</exception>
        public ModelService(IDesignFileService designFileService)
        {
            _designFileService = designFileService ?? throw new ArgumentNullException(nameof(designFileService));
        }
        /// <summary>
        /// Extracts the color table name from the specified CAD file.
        /// </summary>
        /// <param name="file">The CAD file (currently only supports <see cref="DgnFileAdapter"/>).</param>
        /// <returns>The name of the color table.</returns>
        /// <exception cref="ArgumentException">Thrown if the file type is unsupported.</exception>
        public string GetColorTableName(ICADFile file)
        {
            // Every public method in this file accepts only a DgnFileAdapter and throws for any
            // other ICADFile, so callers must adapt the file first. A null file would fail on
            // file.GetType() with a NullReferenceException rather than an ArgumentException.
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            // This check goes through the interop DesignFile opened by path, not through
            // adapter.OriginalFile, so it reads whatever the design file service opens for that
            // path.
            var designFile = _designFileService.OpenDesignFile(adapter.FilePath);
            return designFile.ExtractColorTable().Name;
        }

        /// <summary>
        /// Retrieves descriptions of all models in the specified CAD file.
        /// </summary>
        /// <param name="file">The CAD file (must be a <see cref="DgnFileAdapter"/>).</param>
        /// <returns>A collection of <see cref="ModelDescriptionInfo"/> objects.</returns>
        /// <exception cref="ArgumentException">Thrown if the file type is unsupported.</exception>
        public IEnumerable<ModelDescriptionInfo> GetModelDescriptions(ICADFile file)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            // The loops over the model index skip null entries and load each model as a root
            // model, discarding the load status. An empty index yields an empty result or a zero
            // count rather than an error.
            DgnFile dgnFile = adapter.OriginalFile;
            ModelIndexCollection modelIndexCollection = dgnFile.GetModelIndexCollection();
            var descriptions = new List<ModelDescriptionInfo>();

            foreach (ModelIndex modelIndex in modelIndexCollection)
            {
                if (modelIndex == null) continue;

                DgnModel model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                var modelInfo = model.GetModelInfo();

                descriptions.Add(new ModelDescriptionInfo
                {
                    ModelName = model.ModelName,
                    Description = string.IsNullOrWhiteSpace(modelInfo.Description) ? "No Description" : modelInfo.Description
                });
            }

            return descriptions;
        }

        /// <summary>
        /// Retrieves model reference information (name + attachment counts) for the specified file.
        /// </summary>
        /// <param name="file">The CAD file.</param>
        /// <returns>A collection of <see cref="ModelReferenceInfo"/>.</returns>
        /// <exception cref="ArgumentException">Thrown if the file type is unsupported.</exception>
        public IEnumerable<ModelReferenceInfo> GetModelReferences(ICADFile file)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            DesignFile designFile = _designFileService.OpenDesignFile(adapter.FilePath);

            // ToList runs the projection here, so every model's attachment count is read before
            // the method returns instead of when the caller enumerates the result.
            return designFile.Models
                .Cast<ModelReference>()
                .Select(model => new ModelReferenceInfo
                {
                    ModelName = model.Name,
                    AttachmentCount = model.Attachments.Count
                })
                .ToList();
        }

        /// <summary>
        /// Checks for models with blank descriptions in the specified file.
        /// </summary>
        /// <param name="file">The CAD file.</param>
        /// <returns>A list of model names with blank descriptions.</returns>
        /// <exception cref="ArgumentException">Thrown if the file type is unsupported.</exception>
        public IEnumerable<string> GetModelsWithBlankDescriptions(ICADFile file)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            DgnFile dgnFile = adapter.OriginalFile;
            ModelIndexCollection modelIndexCollection = dgnFile.GetModelIndexCollection();
            var blankDescriptionModels = new List<string>();

            foreach (ModelIndex modelIndex in modelIndexCollection)
            {
                if (modelIndex == null) continue;

                DgnModel model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                var modelInfo = model.GetModelInfo();

                if (string.IsNullOrWhiteSpace(modelInfo.Description))
                {
                    blankDescriptionModels.Add(model.ModelName);
                }
            }

            return blankDescriptionModels;
        }

        /// <summary>
        /// Checks for models whose linear precision does not match the expected working unit accuracy.
        /// </summary>
        public WorkingUnitsAccuracyInfo GetModelsWithIncorrectAccuracy(ICADFile file, PrecisionFormat expectedFormat)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            DgnFile dgnFile = adapter.OriginalFile;
            ModelIndexCollection modelIndexCollection = dgnFile.GetModelIndexCollection();
            var incorrectModels = new List<ModelAccuracyInfo>();

            foreach (ModelIndex modelIndex in modelIndexCollection)
            {
                if (modelIndex == null) continue;

                DgnModel model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                var modelInfo = model.GetModelInfo();
                var actualFormat = modelInfo.LinearPrecision;

                // Any precision format not exactly equal to the expected one is flagged, including
                // one of the same kind with a different number of places.
                if (actualFormat != expectedFormat)
                {
                    incorrectModels.Add(new ModelAccuracyInfo
                    {
                        ModelName = model.ModelName,
                        PrecisionFormat = actualFormat
                    });
                }
            }

            // The result is always returned, even when it is empty, so an empty list means every
            // model matched the expected precision.
            return new WorkingUnitsAccuracyInfo
            {
                ModelsWithIncorrectAccuracy = incorrectModels
            };
        }
        /// <summary>
        /// Checks for models whose master unit label does not match the expected master unit.
        /// </summary>
        /// <param name="file">The CAD file (supports <see cref="DgnFileAdapter"/>).</param>
        /// <param name="expectedMasterUnit">The expected master unit label (e.g. "Feet" or "Meters").</param>
        /// <returns>A <see cref="WorkingUnitInfo"/> containing any models with incorrect master units.</returns>
        /// <exception cref="ArgumentException">Thrown if the file type is unsupported.</exception>
        public WorkingUnitInfo GetModelsWithIncorrectMasterUnit(ICADFile file, string expectedMasterUnit)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            DgnFile dgnFile = adapter.OriginalFile;
            ModelIndexCollection modelIndexCollection = dgnFile.GetModelIndexCollection();
            var incorrectModels = new List<ModelUnitInfo>();

            foreach (ModelIndex modelIndex in modelIndexCollection)
            {
                if (modelIndex == null) continue;

                DgnModel model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                var modelInfo = model.GetModelInfo();
                UnitDefinition masterUnit = modelInfo.GetMasterUnit();

                // The label comparison is ordinal and case sensitive. With an expected "Feet", a
                // model labelled "feet" or "ft" is flagged as incorrect.
                if (masterUnit.Label != expectedMasterUnit)
                {
                    incorrectModels.Add(new ModelUnitInfo
                    {
                        ModelName = model.ModelName,
                        MasterUnit = masterUnit.Label
                    });
                }
            }

            return new WorkingUnitInfo
            {
                ModelsWithIncorrectUnit = incorrectModels
            };
        }

        /// <summary>
        /// Checks for models whose sub-unit label does not match the expected sub-unit.
        /// </summary>
        public WorkingUnitSubInfo GetModelsWithIncorrectSubUnit(ICADFile file, string expectedSubUnit)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            DgnFile dgnFile = adapter.OriginalFile;
            ModelIndexCollection modelIndexCollection = dgnFile.GetModelIndexCollection();
            var incorrectModels = new List<ModelSubUnitInfo>();

            foreach (ModelIndex modelIndex in modelIndexCollection)
            {
                if (modelIndex == null) continue;

                DgnModel model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                var modelInfo = model.GetModelInfo();
                UnitDefinition subUnit = modelInfo.GetSubUnit();

                // The same exact, case-sensitive label match is applied here as for the master
                // unit, and only the sub-unit label is compared, never the unit's scale.
                if (subUnit.Label != expectedSubUnit)
                {
                    incorrectModels.Add(new ModelSubUnitInfo
                    {
                        ModelName = model.ModelName,
                        SubUnit = subUnit.Label
                    });
                }
            }

            return new WorkingUnitSubInfo
            {
                ModelsWithIncorrectSubUnit = incorrectModels
            };
        }

        /// <summary>
        /// Counts models marked as "Normal" type in the file.
        /// </summary>
        public int GetNormalModelCount(ICADFile file)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            DgnFile dgnFile = adapter.OriginalFile;
            ModelIndexCollection modelIndexCollection = dgnFile.GetModelIndexCollection();
            int normalModelCount = 0;

            foreach (ModelIndex modelIndex in modelIndexCollection)
            {
                if (modelIndex == null) continue;

                DgnModel model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                var modelInfo = model.GetModelInfo();

                // Only Normal models are counted. Sheet models and all other model types in the
                // index are left out of the count.
                if (modelInfo.ModelType == DgnModelType.Normal)
                {
                    normalModelCount++;
                }
            }

            return normalModelCount;
        }

        /// <summary>
        /// Counts sheet-type models in the specified file.
        /// </summary>
        public SheetCountInfo GetSheetCount(ICADFile file)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            DgnFile dgnFile = adapter.OriginalFile;
            ModelIndexCollection modelIndexCollection = dgnFile.GetModelIndexCollection();
            int sheetCount = 0;

            foreach (ModelIndex modelIndex in modelIndexCollection)
            {
                if (modelIndex == null) continue;

                DgnModel model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                var modelInfo = model.GetModelInfo();

                if (modelInfo.ModelType == DgnModelType.Sheet)
                {
                    sheetCount++;
                }
            }

            return new SheetCountInfo { ActualSheetCount = sheetCount };
        }

        /// <summary>
        /// Identifies sheet-type model names that do not match any approved names.
        /// </summary>
        /// <param name="file">The CAD file (supports <see cref="DgnFileAdapter"/>).</param>
        /// <param name="approvedNames">A read-only list of approved sheet names.</param>
        /// <returns>A <see cref="SheetSpacesNameInfo"/> containing any unapproved names.</returns>
        /// <exception cref="ArgumentException">Thrown if the file type is unsupported.</exception>
        public SheetSpacesNameInfo GetUnapprovedSheetSpaceNames(ICADFile file, IReadOnlyList<string> approvedNames)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            var designFile = _designFileService.OpenDesignFile(adapter.FilePath);
            var modelReferences = designFile.Models;
            var unapprovedNames = new List<string>();

            // Sheet models are read through the interop Models collection here, while
            // GetSheetCount reads the DgnPlatform model index, so the two checks rely on different
            // APIs.
            foreach (ModelReference modelRef in modelReferences)
            {
                // Check if this is a sheet type
                if (modelRef.Type == MsdModelType.msdModelTypeSheet)
                {
                    string modelName = modelRef.Name;

                    // Check if the model name is one of the approved names
                    if (!approvedNames.Contains(modelName))
                    {
                        unapprovedNames.Add(modelName);
                    }
                }
            }

            return new SheetSpacesNameInfo { UnapprovedNames = unapprovedNames };
        }

        /// <summary>
        /// Identifies sheet-type models that have no graphical content (empty cache).
        /// </summary>
        /// <param name="file">The CAD file (supports <see cref="DgnFileAdapter"/>).</param>
        /// <returns>A <see cref="UnusedSheetsInfo"/> listing unused sheets.</returns>
        /// <exception cref="ArgumentException">Thrown if the file type is unsupported.</exception>
        public UnusedSheetsInfo GetUnusedSheets(ICADFile file)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            var designFile = _designFileService.OpenDesignFile(adapter.FilePath);
            var modelReferences = designFile.Models;
            var unusedSheets = new List<string>();

            foreach (ModelReference modelRef in modelReferences)
            {
                // Check if this is a sheet type and if it has zero graphical elements
                if (modelRef.Type == MsdModelType.msdModelTypeSheet && modelRef.GraphicalElementCache.Scan(null).BuildArrayFromContents().Length == 0)
                {
                    unusedSheets.Add(modelRef.Name);
                }
            }

            // UnusedSheetCount always equals the number of entries in UnusedSheetNames.
            return new UnusedSheetsInfo
            {
                UnusedSheetCount = unusedSheets.Count,
                UnusedSheetNames = unusedSheets
            };
        }



    }
}
