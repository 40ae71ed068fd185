using System.Collections.Generic;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="LevelValidator"/>.
    /// </summary>
    public interface ILevelValidator
    {
        (bool IsValid, IEnumerable<string> UnapprovedLevels) ValidateLevels(IEnumerable<string> actualLevels, IEnumerable<string> approvedLevels);
    }
}
