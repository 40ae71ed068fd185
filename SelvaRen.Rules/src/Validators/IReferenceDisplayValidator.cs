using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ReferenceDisplayValidator"/>.
    /// </summary>
    public interface IReferenceDisplayValidator
    {
        (bool result, string message) ValidateNonDisplayedReferences(IEnumerable<ReferenceDisplayInfo> references, int expectedCount);
    }
}
