using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="UnusedLevelsValidator"/>.
    /// </summary>
    public interface IUnusedLevelsValidator
    {
        (bool Success, string Message) ValidateUnusedLevels(UnusedLevelsInfo levelsInfo, int expectedUnusedCount);
    }
}
