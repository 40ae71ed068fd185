namespace SelvaRen.Shared.Models.Enums
{
    /// <summary>
    /// How serious a failed finding is; only Critical and Major failures fail a report.
    /// </summary>
    public enum FindingSeverity
    {
        Critical,
        Major,
        Minor,
        Warning
    }
}
