/*
 * Runs checks over the reference attachments of every model in a DGN file and returns the findings
 * model by model. Each public method first requires the file to be a DgnFileAdapter. Most checks
 * get the design file from the injected IDesignFileService, walk its Models and each model's
 * Attachments, and pass each model to a static helper that returns the matching attachment names.
 * The path and folder checks instead load models from the adapter's wrapped DgnFile and test saved
 * attachment file names. A per-model entry is added only when its helper returns something, so a
 * file with no findings gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.Interop.MicroStationDGN;
using Bentley.DgnPlatformNET;
using SelvaRen.Microstation.Models;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Adapters;   
using DgnFile = Bentley.DgnPlatformNET.DgnFile;
using DesignFile = Bentley.Interop.MicroStationDGN.DesignFile;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// Holds no state except the injected service, and caches nothing between calls, so each check
    /// works from whatever the service returns at the time of that call.
    /// </summary>
    public class ReferenceService : IReferenceService
    {
        /// <summary>
        /// Supplies interop DesignFile objects to every check except the path and folder checks,
        /// which read the adapter's DgnFile directly.
        /// </summary>
        private readonly IDesignFileService _designFileService;

        public ReferenceService(IDesignFileService designFileService)
        {
            // Rejecting a null service here lets every later method call it without its own check.
            _designFileService = designFileService ?? throw new ArgumentNullException(nameof(designFileService));
        }

        /// <summary>
        /// Checks whether the specified .dgn file has any cell libraries attached.
        /// </summary>
        /// <param name="file">The .dgn file to check.</param>
        /// <returns>True if the .dgn file has cell libraries attached; otherwise, false.</returns>
        public bool CellLibrariesAttached(ICADFile file)
        {
            // Only DgnFileAdapter is accepted. Any other ICADFile implementation gets an
            // ArgumentException naming its runtime type, and every public method below follows the
            // same pattern.
            var dgnAdapter = file as DgnFileAdapter;
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            // The returned DesignFile is discarded. Only the Application handed back through the
            // out parameter is used, and its IsCellLibraryAttached value is the answer.
            _designFileService.OpenDesignFileInSession(dgnAdapter.FilePath, out var application);
            return application.IsCellLibraryAttached;
        }

        /// <summary>
        /// Returns one entry for each model, including models that have no attachments; for those
        /// the Attachments list is simply empty.
        /// </summary>
        public IEnumerable<ModelAttachmentInfo> GetModelAttachments(ICADFile file)
        {
            var dgnAdapter = file as DgnFileAdapter; 
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            var designFile = _designFileService.OpenDesignFile(dgnAdapter.FilePath);
            var attachmentInfos = new List<ModelAttachmentInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var attachments = new List<AttachmentInfo>();

                foreach (Attachment attachment in model.Attachments)
                {
                    // Records AttachModelName, the name of the attached model, rather than the
                    // attachment's own Name that the other checks report.
                    attachments.Add(new AttachmentInfo { Name = attachment.AttachModelName });
                }

                attachmentInfos.Add(new ModelAttachmentInfo
                {
                    ModelName = model.Name,
                    Attachments = attachments
                });
            }

            return attachmentInfos;
        }

        /// <summary>
        /// Gets information on models and their attachments.
        /// </summary>
        /// <param name="file">The CAD file to analyze.</param>
        /// <returns>An enumerable collection containing model attachment information.</returns>
        public IEnumerable<ModelReferenceInfo> GetModelReferences(ICADFile file)
        {
            var dgnAdapter = file as DgnFileAdapter;
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            // ToList runs the query before returning, so the file is opened and each model's
            // attachments are counted at call time. Every model appears in the result, with
            // AttachmentCount 0 when it has no attachments.
            return _designFileService.OpenDesignFile(dgnAdapter.FilePath)
                .Models
                .Cast<ModelReference>()
                .Select(model => new ModelReferenceInfo
                {
                    ModelName = model.Name,
                    AttachmentCount = model.Attachments.Count
                })
                .ToList();
        }

        /// <summary>
        /// For each model, gathers the names of attachments whose DisplayFlag is false. A model
        /// whose attachments are all displayed is left out of the result.
        /// </summary>
        public IEnumerable<ReferenceDisplayInfo> GetNonDisplayedReferences(ICADFile file)
        {
            var dgnAdapter = file as DgnFileAdapter;   
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            var designFile = _designFileService.OpenDesignFile(dgnAdapter.FilePath);
            var nonDisplayedReferences = new List<ReferenceDisplayInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var nonDisplayedRefsForModel = GetNonDisplayedReferencesForModel(model);
                if (nonDisplayedRefsForModel.Any())
                {
                    nonDisplayedReferences.Add(new ReferenceDisplayInfo
                    {
                        ModelName = model.Name,
                        NonDisplayedReferences = nonDisplayedRefsForModel
                    });
                }
            }

            return nonDisplayedReferences;
        }

        /// <summary>
        /// Builds a flat list with one entry per attachment across all models, so a model without
        /// attachments adds nothing.
        /// </summary>
        public IEnumerable<ReferenceDescriptionInfo> GetReferenceDescriptions(ICADFile file)
        {
            var dgnAdapter = file as DgnFileAdapter;
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            var designFile = _designFileService.OpenDesignFile(dgnAdapter.FilePath);
            var referenceDescriptions = new List<ReferenceDescriptionInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                foreach (Attachment attachment in model.Attachments)
                {
                    // A null, empty or whitespace-only description is stored as the text "No
                    // Description" rather than skipped, so every attachment still appears in the
                    // list.
                    referenceDescriptions.Add(new ReferenceDescriptionInfo
                    {
                        ModelName = model.Name,
                        ReferenceName = attachment.Name,
                        Description = string.IsNullOrWhiteSpace(attachment.Description) ? "No Description" : attachment.Description
                    });
                }
            }

            return referenceDescriptions;
        }

        /// <summary>
        /// A reference is reported only when its NestLevel is strictly greater than maximumDepth.
        /// With maximumDepth 2, nest level 2 passes and nest level 3 is reported.
        /// </summary>
        public IEnumerable<ReferenceDepthInfo> GetReferencesExceedingDepth(ICADFile file, int maximumDepth)
        {
            var dgnAdapter = file as DgnFileAdapter;
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            var designFile = _designFileService.OpenDesignFile(dgnAdapter.FilePath);
            var referencesExceedingDepth = new List<ReferenceDepthInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var referencesExceedingDepthInModel = GetReferencesExceedingDepthInModel(model, maximumDepth);
                if (referencesExceedingDepthInModel.Any())
                {
                    referencesExceedingDepth.Add(new ReferenceDepthInfo
                    {
                        ModelName = model.Name,
                        ReferencesExceedingDepth = referencesExceedingDepthInModel
                    });
                }
            }

            return referencesExceedingDepth;
        }

        /// <summary>
        /// Treats a Description that is null, empty or whitespace-only as blank. The test is passed
        /// as a predicate to the shared helper, which returns the names of the attachments that
        /// fail it.
        /// </summary>
        public IEnumerable<ReferencePropertyInfo> GetReferencesWithBlankDescriptions(ICADFile file)
        {
            var dgnAdapter = file as DgnFileAdapter;
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            var designFile = _designFileService.OpenDesignFile(dgnAdapter.FilePath);
            var referencesWithBlankDescriptions = new List<ReferencePropertyInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var referencesWithBlankDescriptionsInModel = GetReferencesWithBlankPropertyInModel(model, attachment => string.IsNullOrWhiteSpace(attachment.Description));
                if (referencesWithBlankDescriptionsInModel.Any())
                {
                    referencesWithBlankDescriptions.Add(new ReferencePropertyInfo
                    {
                        ModelName = model.Name,
                        ReferenceNames = referencesWithBlankDescriptionsInModel
                    });
                }
            }

            return referencesWithBlankDescriptions;
        }

        /// <summary>
        /// Does the same walk as the description check, but the predicate tests LogicalName for
        /// null, empty or whitespace-only text.
        /// </summary>
        public IEnumerable<ReferencePropertyInfo> GetReferencesWithBlankLogicalNames(ICADFile file)
        {
            var dgnAdapter = file as DgnFileAdapter;
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            var designFile = _designFileService.OpenDesignFile(dgnAdapter.FilePath);
            var referencesWithBlankLogicalNames = new List<ReferencePropertyInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var referencesWithBlankLogicalNamesInModel = GetReferencesWithBlankPropertyInModel(model, attachment => string.IsNullOrWhiteSpace(attachment.LogicalName));
                if (referencesWithBlankLogicalNamesInModel.Any())
                {
                    referencesWithBlankLogicalNames.Add(new ReferencePropertyInfo
                    {
                        ModelName = model.Name,
                        ReferenceNames = referencesWithBlankLogicalNamesInModel
                    });
                }
            }

            return referencesWithBlankLogicalNames;
        }

        /// <summary>
        /// Reports attachments whose ElementsLocatable value differs from expectedLocateValue.
        /// Passing true flags the attachments that are not locatable, and passing false flags the
        /// locatable ones.
        /// </summary>
        public IEnumerable<ReferenceLocateInfo> GetReferencesWithIncorrectLocate(ICADFile file, bool expectedLocateValue)
        {
            var dgnAdapter = file as DgnFileAdapter;
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            var designFile = _designFileService.OpenDesignFile(dgnAdapter.FilePath);
            var referencesWithIncorrectLocate = new List<ReferenceLocateInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var referencesWithIncorrectLocateInModel = GetReferencesWithIncorrectLocateInModel(model, expectedLocateValue);
                if (referencesWithIncorrectLocateInModel.Any())
                {
                    referencesWithIncorrectLocate.Add(new ReferenceLocateInfo
                    {
                        ModelName = model.Name,
                        ReferencesWithIncorrectLocate = referencesWithIncorrectLocateInModel
                    });
                }
            }

            return referencesWithIncorrectLocate;
        }

        /// <summary>
        /// Unlike the interop checks, this reads models through the adapter's wrapped DgnFile and
        /// never calls the design file service. Its findings are saved attachment paths, not
        /// attachment names.
        /// </summary>
        public IEnumerable<ReferencePathInfo> GetReferencesWithIncorrectPath(ICADFile file, string requiredDriveLetter)
        {
            if (!(file is DgnFileAdapter dgnAdapter))
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }
            var dgnFile = dgnAdapter.OriginalFile;
            // Model indexes come from the DgnFile itself, and any null entry in the collection is
            // skipped.
            var modelCollection = dgnFile.GetModelIndexCollection();
            var referencesWithIncorrectPath = new List<ReferencePathInfo>();

            foreach (var modelIndex in modelCollection)
            {
                if (modelIndex != null)
                {
                    // Loads the root model for this index id; the load status returned through the
                    // out parameter is not read.
                    var model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                    var referencesWithIncorrectPathInModel = GetReferencesWithIncorrectPathInModel(model, requiredDriveLetter);

                    if (referencesWithIncorrectPathInModel.Any())
                    {
                        referencesWithIncorrectPath.Add(new ReferencePathInfo
                        {
                            ModelName = model.ModelName,
                            ReferencesWithIncorrectPath = referencesWithIncorrectPathInModel
                        });
                    }
                }
            }

            return referencesWithIncorrectPath;
        }

        /// <summary>
        /// Works like the locate check but compares ElementsSnappable with expectedSnapValue,
        /// reporting attachment names model by model.
        /// </summary>
        public IEnumerable<ReferenceSnapInfo> GetReferencesWithIncorrectSnap(ICADFile file, bool expectedSnapValue)
        {
            var dgnAdapter = file as DgnFileAdapter;
            if (dgnAdapter == null)
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }

            var designFile = _designFileService.OpenDesignFile(dgnAdapter.FilePath);
            var referencesWithIncorrectSnap = new List<ReferenceSnapInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var referencesWithIncorrectSnapInModel = GetReferencesWithIncorrectSnapInModel(model, expectedSnapValue);
                if (referencesWithIncorrectSnapInModel.Any())
                {
                    referencesWithIncorrectSnap.Add(new ReferenceSnapInfo
                    {
                        ModelName = model.Name,
                        ReferencesWithIncorrectSnap = referencesWithIncorrectSnapInModel
                    });
                }
            }

            return referencesWithIncorrectSnap;
        }

        /// <summary>
        /// Uses the same DgnFile walk as the drive check. requiredFolder is matched
        /// case-insensitively as a substring at any position in each saved path.
        /// </summary>
        public IEnumerable<ReferenceFolderInfo> GetReferencesWithoutFolder(ICADFile file, string requiredFolder)
        {
            if (!(file is DgnFileAdapter dgnAdapter))
            {
                throw new ArgumentException($"Unsupported file type: {file.GetType().Name}");
            }
            var dgnFile = dgnAdapter.OriginalFile;
            var modelCollection = dgnFile.GetModelIndexCollection();
            var referencesWithoutFolder = new List<ReferenceFolderInfo>();

            foreach (var modelIndex in modelCollection)
            {
                if (modelIndex != null)
                {
                    var model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                    var referencesWithoutFolderInModel = GetReferencesWithoutFolderInModel(model, requiredFolder);

                    if (referencesWithoutFolderInModel.Any())
                    {
                        referencesWithoutFolder.Add(new ReferenceFolderInfo
                        {
                            ModelName = model.ModelName,
                            ReferencesWithoutFolder = referencesWithoutFolderInModel
                        });
                    }
                }
            }

            return referencesWithoutFolder;
        }

        /// <summary>
        /// Collects, in attachment order, the names of attachments whose DisplayFlag is false; a
        /// model with no attachments gives an empty list.
        /// </summary>
        private static List<string> GetNonDisplayedReferencesForModel(ModelReference model)
        {
            var nonDisplayedReferences = new List<string>();

            foreach (Attachment attachment in model.Attachments)
            {
                if (!attachment.DisplayFlag)
                {
                    nonDisplayedReferences.Add(attachment.Name);
                }
            }

            return nonDisplayedReferences;
        }

        /// <summary>
        /// The comparison is strict, so an attachment whose NestLevel equals maximumDepth is not
        /// included.
        /// </summary>
        private static List<string> GetReferencesExceedingDepthInModel(ModelReference model, int maximumDepth)
        {
            var referencesExceedingDepth = new List<string>();

            foreach (Attachment attachment in model.Attachments)
            {
                if (attachment.NestLevel > maximumDepth)
                {
                    referencesExceedingDepth.Add(attachment.Name);
                }
            }

            return referencesExceedingDepth;
        }

        /// <summary>
        /// Adds the Name of each attachment for which propertyCheck returns true. The
        /// blank-description and blank-logical-name checks differ only in the predicate they pass
        /// here.
        /// </summary>
        private static List<string> GetReferencesWithBlankPropertyInModel(ModelReference model, Func<Attachment, bool> propertyCheck)
        {
            var referencesWithBlankProperty = new List<string>();

            foreach (Attachment attachment in model.Attachments)
            {
                if (propertyCheck(attachment))
                {
                    referencesWithBlankProperty.Add(attachment.Name);
                }
            }

            return referencesWithBlankProperty;
        }

        /// <summary>
        /// An attachment is collected whenever ElementsLocatable is not equal to the expected
        /// value, in either direction.
        /// </summary>
        private static List<string> GetReferencesWithIncorrectLocateInModel(ModelReference model, bool expectedLocateValue)
        {
            var referencesWithIncorrectLocate = new List<string>();

            foreach (Attachment attachment in model.Attachments)
            {
                if (attachment.ElementsLocatable != expectedLocateValue)
                {
                    referencesWithIncorrectLocate.Add(attachment.Name);
                }
            }

            return referencesWithIncorrectLocate;
        }

        /// <summary>
        /// Builds the expected prefix once and tests each attachment's saved file name against it.
        /// A value longer than one character, such as "P:\", is used unchanged. An empty
        /// requiredDriveLetter gives an empty prefix, which every path matches, so nothing is
        /// reported.
        /// </summary>
        private List<string> GetReferencesWithIncorrectPathInModel(DgnModel model, string requiredDriveLetter)
        {
            var referencesWithIncorrectPath = new List<string>();
            // A bare letter stands for its drive, so "P" is tested as "P:".
            var drivePrefix = requiredDriveLetter.Length == 1 ? requiredDriveLetter + ":" : requiredDriveLetter;

            foreach (DgnAttachment attachment in model.GetDgnAttachments())
            {
                // A null SavedFileName becomes an empty string. That fails any non-empty prefix,
                // and it is then reported as "No Path".
                var attachPath = attachment.GetAttachMoniker().SavedFileName ?? string.Empty;
                // This is a prefix test ignoring case; with requiredDriveLetter "P", "P:\x.dgn"
                // passes and "Projects\x.dgn" is reported.
                if (!attachPath.StartsWith(drivePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    referencesWithIncorrectPath.Add(string.IsNullOrEmpty(attachPath) ? "No Path" : attachPath);
                }
            }

            return referencesWithIncorrectPath;
        }

        /// <summary>
        /// An attachment is collected whenever ElementsSnappable is not equal to the expected
        /// value.
        /// </summary>
        private static List<string> GetReferencesWithIncorrectSnapInModel(ModelReference model, bool expectedSnapValue)
        {
            var referencesWithIncorrectSnap = new List<string>();

            foreach (Attachment attachment in model.Attachments)
            {
                if (attachment.ElementsSnappable != expectedSnapValue)
                {
                    referencesWithIncorrectSnap.Add(attachment.Name);
                }
            }

            return referencesWithIncorrectSnap;
        }

        /// <summary>
        /// Returns saved paths rather than attachment names, so the caller sees where each
        /// reference actually points.
        /// </summary>
        private List<string> GetReferencesWithoutFolderInModel(DgnModel model, string requiredFolder)
        {
            var referencesWithoutFolder = new List<string>();

            foreach (DgnAttachment attachment in model.GetDgnAttachments())
            {
                var attachPath = attachment.GetAttachMoniker().SavedFileName ?? string.Empty;
                // A case-insensitive IndexOf finds requiredFolder anywhere in the path: "refs" is
                // found in "P:\Proj\Refs\a.dgn". An empty requiredFolder gives index 0 for every
                // path, including an empty one, so nothing is reported.
                if (attachPath.IndexOf(requiredFolder, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    // A null or empty saved name is reported as "No Path" rather than as an empty
                    // string, so the entry is still readable in the output.
                    referencesWithoutFolder.Add(string.IsNullOrEmpty(attachPath) ? "No Path" : attachPath);
                }
            }

            return referencesWithoutFolder;
        }
    }
}
