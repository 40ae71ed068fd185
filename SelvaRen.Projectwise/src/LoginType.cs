namespace SelvaRen.Projectwise
{
    /// <summary>How the ProjectWise login dialog presents itself.</summary>
    public enum LoginType
    {
        NoIcon
    }
}
