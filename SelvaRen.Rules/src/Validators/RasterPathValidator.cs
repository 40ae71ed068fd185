/*
 * Reports rasters whose paths do not use the required drive letter, grouped by model. An empty
 * input means nothing was flagged, so the check passes. Otherwise the failure message names the
 * expected drive letter and lists every model with its rasters.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class RasterPathValidator : IRasterPathValidator, IValidator
    {

        /// <inheritdoc cref="IRasterPathValidator.ValidateRasterPaths(IEnumerable{RasterPathInfo}, string)"/>
        public ( bool result, string message ) ValidateRasterPaths( IEnumerable< RasterPathInfo > rasters, string requiredDriveLetter )
        {
            var rastersList = rasters.ToList();

            if ( !rastersList.Any() )
                return ( true, "All rasters in all models use the required drive letter: " + requiredDriveLetter );

            // Each model becomes "Name: [raster1, raster2]", with models joined by ", ".
            var modelDetails = string.Join(", ", rastersList.Select(raster =>
                $"{raster.ModelName}: [{string.Join(", ", raster.RastersWithIncorrectPath)}]"));
            return ( false, $"File contains rasters with incorrect path drive letter. Should contain: {requiredDriveLetter}. Found in: {modelDetails}" );
        }
    }
}
