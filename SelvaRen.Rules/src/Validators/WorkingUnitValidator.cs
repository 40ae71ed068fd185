using SelvaRen.Microstation.Models;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Provides extended logic for Unit Order validation
    /// </summary>
    public class WorkingUnitValidator : IWorkingUnitValidator
    {
        /// <summary>
        /// Checks if working model units are equal to master order
        /// </summary>
        /// <param name="unitInfo"></param>
        /// <param name="expectedMasterUnit"></param>
        /// <returns></returns>
        public (bool Success, string Message) ValidateWorkingUnits(WorkingUnitInfo unitInfo, string expectedMasterUnit)
        {
            // Incorrect models are determined upstream; expectedMasterUnit only feeds the message.
            if (unitInfo.ModelsWithIncorrectUnit.Any())
            {
                // Each offending model is listed with the master unit it actually uses.
                var models = string.Join(", ", unitInfo.ModelsWithIncorrectUnit.Select(x => $"{x.ModelName} ({x.MasterUnit})"));
                return (false, $"File contains models which don't adhere to MasterUnit: {expectedMasterUnit}. Which are: {models}");
            }
            return (true, $"Models in file have Working Unit Master as '{expectedMasterUnit}'.");

        }
    }
}
