/*
 * Pairs a model name with the references whose display flag is off.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ReferenceDisplayInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> NonDisplayedReferences { get; set; }
    }
}
