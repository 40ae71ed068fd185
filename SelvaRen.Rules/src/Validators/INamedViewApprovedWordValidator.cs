using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="NamedViewApprovedWordValidator"/>.
    /// </summary>
    public interface INamedViewApprovedWordValidator
    {
        (bool result, string message) ValidateNamedViewApprovedWords(IEnumerable<NamedViewApprovedWordInfo> viewsWithIssues, IEnumerable<string> approvedWords);
    }
}
