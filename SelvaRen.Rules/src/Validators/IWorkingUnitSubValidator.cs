using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="WorkingUnitSubValidator"/>.
    /// </summary>
    public interface IWorkingUnitSubValidator
    {
        (bool Success, string Message) ValidateWorkingSubUnits(WorkingUnitSubInfo unitInfo, string expectedSubUnit);
    }
}
