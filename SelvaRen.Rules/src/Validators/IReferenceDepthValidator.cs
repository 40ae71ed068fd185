using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ReferenceDepthValidator"/>.
    /// </summary>
    public interface IReferenceDepthValidator
    {
        (bool result, string message) ValidateReferenceDepth(IEnumerable<ReferenceDepthInfo> references, int maximumDepth);
    }
}
