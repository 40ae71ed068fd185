/*
 * Pairs a model name with a read-only list of missing reference names.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ModelMissingReferencesInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> MissingReferences { get; set; }
    }
}
