/*
 * Pairs a model name with the references that exceed the allowed nesting depth.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ReferenceDepthInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> ReferencesExceedingDepth { get; set; }
    }
}
