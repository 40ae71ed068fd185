using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ApprovedTagSetsValidator"/>.
    /// </summary>
    public interface IApprovedTagSetsValidator
    {
        (bool IsValid, string Message, string Details) ValidateTagSets(IEnumerable<TagSetInfo> tagInfo, IEnumerable<string> approvedTagSets);
    }
}
