/*
 * Checks raster snap settings against an expected value. Only models with mismatching rasters are
 * passed in, so an empty list passes. Otherwise each model is listed with the rasters whose snap
 * differs, and the expected value is shown as True or False.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class RasterSnapValidator : IRasterSnapValidator, IValidator
    {
        /// <inheritdoc cref="IRasterSnapValidator.ValidateRasterSnap(IEnumerable{RasterSnapInfo}, bool)"/>
        public ( bool result, string message ) ValidateRasterSnap( IEnumerable< RasterSnapInfo > rasters, bool expectedSnapValue )
        {
            var rastersList = rasters.ToList();
            if ( !rastersList.Any() )
                return ( true, $"All rasters in all models are set to snap: {expectedSnapValue}" );

            var modelDetails = string.Join(", ", rastersList.Select(raster =>
                $"{raster.ModelName}: [{string.Join(", ", raster.RastersWithIncorrectSnap)}]"));
            return ( false, $"File contains rasters with incorrect snap value. Should be snap: {expectedSnapValue}. Found in: {modelDetails}" );
        }
    }
}
