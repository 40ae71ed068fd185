using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ReferenceSnapValidator"/>.
    /// </summary>
    public interface IReferenceSnapValidator
    {
        (bool result, string message) ValidateReferenceSnap(IEnumerable<ReferenceSnapInfo> references, bool expectedSnapValue);
    }
}
