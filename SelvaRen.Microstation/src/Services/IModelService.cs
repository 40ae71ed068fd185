/*
 * Declares the model checks on a design file. Some methods return one result for the whole file,
 * such as a name, a count or an info record. Others return a sequence of records or names. A check
 * against an expected value takes that value as a parameter: a PrecisionFormat, a master or sub
 * unit name, or a list of approved sheet names.
 */
using System.Collections.Generic;
using Bentley.DgnPlatformNET;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// The checks of <see cref="ModelService"/>.
    /// </summary>
    public interface IModelService
    {
        string GetColorTableName(ICADFile file);
        IEnumerable<ModelDescriptionInfo> GetModelDescriptions(ICADFile file);
        IEnumerable<ModelReferenceInfo> GetModelReferences(ICADFile file);
        IEnumerable<string> GetModelsWithBlankDescriptions(ICADFile file);
        WorkingUnitsAccuracyInfo GetModelsWithIncorrectAccuracy(ICADFile file, PrecisionFormat expectedFormat);
        WorkingUnitInfo GetModelsWithIncorrectMasterUnit(ICADFile file, string expectedMasterUnit);
        WorkingUnitSubInfo GetModelsWithIncorrectSubUnit(ICADFile file, string expectedSubUnit);
        int GetNormalModelCount(ICADFile file);
        SheetCountInfo GetSheetCount(ICADFile file);
        /// <summary>
        /// approvedNames is read-only, so the check cannot change the caller's list.
        /// </summary>
        SheetSpacesNameInfo GetUnapprovedSheetSpaceNames(ICADFile file, IReadOnlyList<string> approvedNames);
        UnusedSheetsInfo GetUnusedSheets(ICADFile file);
    }
}
