using Bentley.DgnPlatformNET;
using SelvaRen.Microstation.Models;
using SelvaRen.Shared.Helpers;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Provides extended logic for validation of accuracy unit
    /// </summary>
    public class WorkingUnitsAccuracyValidator : IWorkingUnitsAccuracyValidator
    {
        /// <summary>
        /// Provide extended logic for accuracy unit validation
        /// </summary>
        /// <param name="accuracyInfo"></param>
        /// <param name="expectedFormat"></param>
        /// <returns></returns>
        public (bool Success, string Message) ValidateAccuracy(WorkingUnitsAccuracyInfo accuracyInfo, PrecisionFormat expectedFormat)
        {
            // Which models count as incorrect is decided upstream; expectedFormat is used here
            // only for the message text.
            if (accuracyInfo.ModelsWithIncorrectAccuracy.Any())
            {
                // Each offending model is shown with its actual format, e.g. "Default (0.12)".
                var models = string.Join(", ", accuracyInfo.ModelsWithIncorrectAccuracy
                    .Select(x => $"{x.ModelName} ({x.PrecisionFormat.GetDisplayText()})"));

                return (false, $"File contains models which don't use the required precision format: {expectedFormat.GetDisplayText()}. Found models: {models}");
            }

            return (true, $"Models in file have Working Units Accuracy as '{expectedFormat.GetDisplayText()}'.");
        }
    }
}
