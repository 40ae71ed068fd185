using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ForbiddenReferenceDescriptionValidator"/>.
    /// </summary>
    public interface IForbiddenReferenceDescriptionValidator
    {
        (bool IsValid, string Message) ValidateForbiddenDescriptions(IEnumerable<ReferenceDescriptionInfo> references, IEnumerable<string> forbiddenDescriptions);
    }
}
