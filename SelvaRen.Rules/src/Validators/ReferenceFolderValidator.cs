/*
 * Reports references whose paths lack a required folder, grouped by model. Only offending models
 * are passed in, so an empty list passes. Otherwise the message names the folder and lists each
 * model with the references missing it.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class ReferenceFolderValidator : IReferenceFolderValidator, IValidator
    {
        /// <inheritdoc cref="IReferenceFolderValidator.ValidateReferenceFolders(IEnumerable{ReferenceFolderInfo}, string)"/>
        public ( bool result, string message ) ValidateReferenceFolders( IEnumerable< ReferenceFolderInfo > references, string requiredFolder )
        {
            var referencesList = references.ToList();
            if ( !referencesList.Any() )
                return ( true, "All references in all models include the required folder: " + requiredFolder );

            // Entries take the form "Model: [ref1, ref2]" and are joined with ", ".
            var modelDetails = string.Join(", ", referencesList.Select(reference =>
                $"{reference.ModelName}: [{string.Join(", ", reference.ReferencesWithoutFolder)}]"));
            return ( false, $"File contains references missing the required folder in their path. Should contain: {requiredFolder}. Found in: {modelDetails}" );
        }
    }
}
