using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    /// <summary>
    /// Holds the unused sheet count separately from the list of names.
    /// </summary>
    public class UnusedSheetsInfo
    {
        public int UnusedSheetCount { get; set; } // Total count of unused sheets
        public IReadOnlyList<string> UnusedSheetNames { get; set; }
    }
}
