namespace SelvaRen.Projectwise
{
    /// <summary>What a ProjectWise dialog answers when it closes.</summary>
    public enum DialogReturnCodes
    {
        IDOK = 1
    }
}
