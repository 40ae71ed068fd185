/*
 * Pairs a model name with reference names, as filled by the blank-property checks.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ReferencePropertyInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> ReferenceNames { get; set; }
    }
}
