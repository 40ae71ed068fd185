namespace SelvaRen.Rules.Models.Enums
{
    /// <summary>
    /// Where a rule set is kept: a local JSON file or the cloud service.
    /// </summary>
    public enum RuleSetSource
    {
        Local,
        Cloud
    }
}
