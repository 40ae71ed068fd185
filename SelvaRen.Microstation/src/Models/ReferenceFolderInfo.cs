/*
 * Pairs a model name with the saved reference paths that lack the required folder.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ReferenceFolderInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> ReferencesWithoutFolder { get; set; }
    }
}
