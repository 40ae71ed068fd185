/*
 * Compares the number of attached point clouds with the expected number and passes only on an
 * exact match; the failure message reports both counts.
 */
namespace SelvaRen.Rules.Validators
{
    public class PointCloudValidator : IPointCloudValidator, IValidator
    {
        /// <inheritdoc cref="IPointCloudValidator.ValidatePointCloudCount(int, int)"/>
        public ( bool result, string message ) ValidatePointCloudCount( int actualCount, int expectedCount )
        {
            if ( actualCount == expectedCount )
                return ( true, $"File contains '{expectedCount}' Point Clouds." );
            else
                return ( false, $"File contains {actualCount} Point Clouds attached, should be {expectedCount}" );
        }
    }
}
