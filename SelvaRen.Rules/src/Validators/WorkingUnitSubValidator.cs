using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Provides extended logic for SubUnit Order validation
    /// </summary>
    public class WorkingUnitSubValidator : IWorkingUnitSubValidator
    {
        /// <summary>
        /// Checks if working model units are equal to subUnit
        /// </summary>
        /// <param name="unitInfo"></param>
        /// <param name="expectedSubUnit"></param>
        /// <returns></returns>
        public (bool Success, string Message) ValidateWorkingSubUnits(WorkingUnitSubInfo unitInfo, string expectedSubUnit)
        {
            // Incorrect models are determined upstream; expectedSubUnit only feeds the message.
            if (unitInfo.ModelsWithIncorrectSubUnit.Any())
            {
                // Each offending model is listed with the sub unit it actually uses.
                var models = string.Join(", ", unitInfo.ModelsWithIncorrectSubUnit.Select(x => $"{x.ModelName} ({x.SubUnit})"));
                return (false, $"File contains models which don't adhere to SubUnit: {expectedSubUnit}. Which are: {models}");
            }

            return (true, $"Models in file have Working Units Sub Unit as '{expectedSubUnit}'.");
        }
    }
}
