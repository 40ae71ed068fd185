/*
 * Reports rasters that cannot be resolved, grouped by model. The check passes when nothing was
 * flagged or when allowNonResolvingRasters is set. Only otherwise does it fail and list each
 * model's rasters.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class RasterResolutionValidator : IRasterResolutionValidator, IValidator
    {
        /// <inheritdoc cref="IRasterResolutionValidator.ValidateRasterResolution(IEnumerable{RasterResolutionInfo}, bool)"/>
        public ( bool result, string message ) ValidateRasterResolution( IEnumerable< RasterResolutionInfo > rasters, bool allowNonResolvingRasters )
        {
            var rastersList = rasters.ToList();
            if ( !rastersList.Any() || allowNonResolvingRasters )
            {
                // Emptiness is tested first, so an empty list gets the "properly resolved" text
                // even when the setting is also on; the "allowed" text appears only for a
                // non-empty list.
                var message = !rastersList.Any()
                    ? "All rasters in the file can be properly resolved."
                    : "Non-resolving rasters are allowed per configuration.";
                return ( true, message );
            }

            var modelDetails = string.Join(", ", rastersList.Select(raster =>
                $"{raster.ModelName}: [{string.Join(", ", raster.NonResolvingRasters)}]"));
            return ( false, $"File contains rasters that cannot be resolved. Found in: {modelDetails}" );
        }
    }
}
