using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="TagDefaultValueValidator"/>.
    /// </summary>
    public interface ITagDefaultValueValidator
    {
        (bool Success, string Message, string Context) ValidateTagValues(IEnumerable<TagValueInfo> tags, IDictionary<string, string> tagDefaults);
    }
}
