/*
 * Pairs a model name with the references whose snap setting differs from the expected value.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ReferenceSnapInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> ReferencesWithIncorrectSnap { get; set; }
    }
}
