/*
 * Checks raster lock settings against an expected value. Only models with wrongly locked rasters
 * are passed in, so an empty list passes and the message states the expected lock. Otherwise each
 * model is listed with its offending rasters.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class RasterLockValidator : IRasterLockValidator, IValidator
    {
        /// <inheritdoc cref="IRasterLockValidator.ValidateRasterLock(IEnumerable{RasterLockInfo}, bool)"/>
        public ( bool result, string message ) ValidateRasterLock( IEnumerable< RasterLockInfo > rasters, bool expectedLockValue )
        {
            var rastersList = rasters.ToList();
            if ( !rastersList.Any() )
                return ( true, $"All rasters in all models are set to lock: {expectedLockValue}" );

            // Each entry reads "Model: [r1, r2]", and the expected value prints as True or False.
            var modelDetails = string.Join(", ", rastersList.Select(raster =>
                $"{raster.ModelName}: [{string.Join(", ", raster.RastersWithIncorrectLock)}]"));
            return ( false, $"File contains rasters with incorrect lock value. Should be lock: {expectedLockValue}. Found in: {modelDetails}" );
        }
    }
}
