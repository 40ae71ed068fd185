using Bentley.DgnPlatformNET;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="WorkingUnitsAccuracyValidator"/>.
    /// </summary>
    public interface IWorkingUnitsAccuracyValidator
    {
        (bool Success, string Message) ValidateAccuracy(WorkingUnitsAccuracyInfo accuracyInfo, PrecisionFormat expectedFormat);
    }
}
