/*
 * Checks reference locate settings against an expected value. The input holds only models with
 * mismatching references, so an empty list passes. Otherwise the message gives the expected value
 * as True or False and lists each model with its offending references.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class ReferenceLocateValidator : IReferenceLocateValidator, IValidator
    {
        /// <inheritdoc cref="IReferenceLocateValidator.ValidateReferenceLocate(IEnumerable{ReferenceLocateInfo}, bool)"/>
        public ( bool result, string message ) ValidateReferenceLocate( IEnumerable< ReferenceLocateInfo > references, bool expectedLocateValue )
        {
            var referencesList = references.ToList();
            if ( !referencesList.Any() )
                return ( true, $"All references in all models are set to locate: {expectedLocateValue}" );

            // Each model is written as "Name: [ref1, ref2]", and an entry with no references shows
            // "Name: []".
            var modelDetails = string.Join(", ", referencesList.Select(reference =>
                $"{reference.ModelName}: [{string.Join(", ", reference.ReferencesWithIncorrectLocate)}]"));
            return ( false, $"File contains references with incorrect locate value. Should be locate: {expectedLocateValue}. Found in: {modelDetails}" );
        }
    }
}
