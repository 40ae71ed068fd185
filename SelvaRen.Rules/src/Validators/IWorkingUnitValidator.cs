using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="WorkingUnitValidator"/>.
    /// </summary>
    public interface IWorkingUnitValidator
    {
        (bool Success, string Message) ValidateWorkingUnits(WorkingUnitInfo unitInfo, string expectedMasterUnit);
    }
}
