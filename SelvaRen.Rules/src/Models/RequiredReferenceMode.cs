namespace SelvaRen.Rules.Models
{
    /// <summary>
    /// Whether every required reference must be attached, or any one of them.
    /// </summary>
    public enum RequiredReferenceMode
    {
        RequireAll,
        RequireAny
    }
}
