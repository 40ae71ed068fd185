namespace SelvaRen.Microstation.Models
{
    /// <summary>
    /// Holds only the number of sheets, with no sheet names.
    /// </summary>
    public class SheetCountInfo
    {
        public int ActualSheetCount { get; set; } // Total count of sheets in the drawing
    }
}
