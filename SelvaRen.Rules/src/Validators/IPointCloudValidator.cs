namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="PointCloudValidator"/>.
    /// </summary>
    public interface IPointCloudValidator
    {
        (bool result, string message) ValidatePointCloudCount(int actualCount, int expectedCount);
    }
}
