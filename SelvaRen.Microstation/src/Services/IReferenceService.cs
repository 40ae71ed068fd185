/*
 * Declares the reference attachment checks on a design file. CellLibrariesAttached answers with a
 * single bool. Every other method returns a sequence of records. The checks against an expected
 * value take it as a parameter: a maximum depth, a locate or snap flag, a drive letter or a
 * folder.
 */
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// The checks of <see cref="ReferenceService"/>.
    /// </summary>
    public interface IReferenceService
    {
        bool CellLibrariesAttached(ICADFile file);
        IEnumerable<ModelAttachmentInfo> GetModelAttachments(ICADFile file);
        /// <summary>
        /// The same signature also appears on IModelService.
        /// </summary>
        IEnumerable<ModelReferenceInfo> GetModelReferences(ICADFile file);
        IEnumerable<ReferenceDisplayInfo> GetNonDisplayedReferences(ICADFile file);
        IEnumerable<ReferenceDescriptionInfo> GetReferenceDescriptions(ICADFile file);
        /// <summary>
        /// maximumDepth is a plain int, and the interface sets no range for it.
        /// </summary>
        IEnumerable<ReferenceDepthInfo> GetReferencesExceedingDepth(ICADFile file, int maximumDepth);
        IEnumerable<ReferencePropertyInfo> GetReferencesWithBlankDescriptions(ICADFile file);
        IEnumerable<ReferencePropertyInfo> GetReferencesWithBlankLogicalNames(ICADFile file);
        IEnumerable<ReferenceLocateInfo> GetReferencesWithIncorrectLocate(ICADFile file, bool expectedLocateValue);
        IEnumerable<ReferencePathInfo> GetReferencesWithIncorrectPath(ICADFile file, string requiredDriveLetter);
        IEnumerable<ReferenceSnapInfo> GetReferencesWithIncorrectSnap(ICADFile file, bool expectedSnapValue);
        IEnumerable<ReferenceFolderInfo> GetReferencesWithoutFolder(ICADFile file, string requiredFolder);
    }
}
