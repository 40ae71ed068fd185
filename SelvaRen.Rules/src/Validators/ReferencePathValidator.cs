/*
 * Reports references whose paths do not use the required drive letter. An empty input means
 * nothing was flagged, so the check passes. Otherwise it fails, naming the expected drive letter
 * and listing each model with its offending references.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class ReferencePathValidator : IReferencePathValidator, IValidator
    {

        /// <inheritdoc cref="IReferencePathValidator.ValidateReferencePaths(IEnumerable{ReferencePathInfo}, string)"/>
        public ( bool result, string message ) ValidateReferencePaths( IEnumerable< ReferencePathInfo > references, string requiredDriveLetter )
        {
            var referencesList = references.ToList();

            if ( !referencesList.Any() )
                return ( true, "All references in all models use the required drive letter: " + requiredDriveLetter );

            // Each entry reads "Model: [ref1, ref2]", and the entries are joined with ", ".
            var modelDetails = string.Join(", ", referencesList.Select(reference =>
                $"{reference.ModelName}: [{string.Join(", ", reference.ReferencesWithIncorrectPath)}]"));
            return ( false, $"File contains references with incorrect path drive letter. Should contain: {requiredDriveLetter}. Found in: {modelDetails}" );
        }
    }
}
