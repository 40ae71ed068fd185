using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="RequiredTagSetsValidator"/>.
    /// </summary>
    public interface IRequiredTagSetsValidator
    {
        (bool result, string message) ValidateRequiredTagSets(IEnumerable<TagSetInfo> tagInfo, IEnumerable<string> requiredTagSets);
    }
}
