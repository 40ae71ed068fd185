namespace SelvaRen.Shared.Enumerations
{
    /// <summary>
    /// The products a licence is asked for.
    /// </summary>
    public enum ProductName
    {
        SelvaRen,
        SelvaRenWorkingPractices,
        SelvaRenCloud
    }
}
