using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ForbiddenModelDescriptionValidator"/>.
    /// </summary>
    public interface IForbiddenModelDescriptionValidator
    {
        (bool IsValid, string Message) ValidateForbiddenDescriptions(IEnumerable<ModelDescriptionInfo> models, IEnumerable<string> forbiddenDescriptions);
    }
}
