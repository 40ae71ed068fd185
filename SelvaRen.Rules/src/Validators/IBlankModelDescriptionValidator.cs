using System.Collections.Generic;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="BlankModelDescriptionValidator"/>.
    /// </summary>
    public interface IBlankModelDescriptionValidator
    {
        (bool IsValid, string Message) ValidateModelDescriptions(IEnumerable<string> modelsWithBlankDescriptions, bool allowBlankDescriptions);
    }
}
