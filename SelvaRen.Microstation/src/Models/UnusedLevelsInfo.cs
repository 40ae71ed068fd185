namespace SelvaRen.Microstation.Models
{
    /// <summary>
    /// Holds only a count of unused levels, with no level names.
    /// </summary>
    public class UnusedLevelsInfo
    {
        public int UnusedLevelCount { get; set; } // Total count of unused levels
    }
}
