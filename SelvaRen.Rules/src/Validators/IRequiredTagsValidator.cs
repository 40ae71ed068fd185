using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="RequiredTagsValidator"/>.
    /// </summary>
    public interface IRequiredTagsValidator
    {
        (bool Success, string Message) ValidateRequiredTags(IEnumerable<TagElementInfo> tagInfo, IEnumerable<string> requiredTags);
    }
}
