/*
 * Reports rasters whose paths lack a required folder, grouped by model. The input holds only
 * models with offending rasters, so an empty list passes. Otherwise the message names each model
 * with its rasters in brackets.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class RasterFolderValidator : IRasterFolderValidator, IValidator
    {
        /// <inheritdoc cref="IRasterFolderValidator.ValidateRasterFolders(IEnumerable{RasterFolderInfo}, string)"/>
        public ( bool result, string message ) ValidateRasterFolders( IEnumerable< RasterFolderInfo > rasters, string requiredFolder )
        {
            var rastersList = rasters.ToList();
            if ( !rastersList.Any() )
                return ( true, "All rasters in all models include the required folder: " + requiredFolder );

            // For example, model "Default" with rasters a and b gives "Default: [a, b]", and
            // models are joined with ", ".
            var modelDetails = string.Join(", ", rastersList.Select(raster =>
                $"{raster.ModelName}: [{string.Join(", ", raster.RastersWithoutFolder)}]"));
            return ( false, $"File contains rasters missing the required folder in their path. Should contain: {requiredFolder}. Found in: {modelDetails}" );
        }
    }
}
