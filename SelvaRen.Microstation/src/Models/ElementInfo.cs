/*
 * Pairs a model name with a read-only list of element ids.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ElementInfo
    {
        public IReadOnlyList<long> ElementIds { get; set; }
        public string ModelName { get; set; }
    }
}
