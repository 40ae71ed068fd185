using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Provides extended logic for validation that there are no unused levels
    /// </summary>
    public class UnusedLevelsValidator : IUnusedLevelsValidator
    {
        /// <summary>
        /// Checks if was unused levels within model is equal to expected
        /// </summary>
        /// <param name="levelsInfo"></param>
        /// <param name="expectedUnusedCount"></param>
        /// <returns></returns>
        public (bool Success, string Message) ValidateUnusedLevels(UnusedLevelsInfo levelsInfo, int expectedUnusedCount)
        {
            // The file must have exactly the expected number of unused levels, not at most that
            // many.
            return levelsInfo.UnusedLevelCount == expectedUnusedCount
                ? (true, $"Unused levels in file {expectedUnusedCount}.")
                : (false, $"File contains {levelsInfo.UnusedLevelCount} unused levels when should be {expectedUnusedCount}");
        }
    }
}
