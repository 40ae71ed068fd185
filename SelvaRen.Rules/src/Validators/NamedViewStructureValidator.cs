using System;
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{

    /// <summary>
    /// The input holds views already found not to match the pattern; only those tagged
    /// InvalidPattern are listed.
    /// </summary>
    public class NamedViewStructureValidator : INamedViewStructureValidator, IValidator
    {
        /// <inheritdoc cref="INamedViewStructureValidator.ValidateNamedViewStructureNumbers(IEnumerable{NamedViewStructureInfo}, string)"/>
        public ( bool result, string message ) ValidateNamedViewStructureNumbers( IEnumerable< NamedViewStructureInfo > viewsWithInvalidStructure, string structurePattern )
        {
            var viewsList = viewsWithInvalidStructure.ToList();
            
            if ( !viewsList.Any() )
                return ( true, "All named views match the pattern: " + structurePattern );

            // Views tagged with any other issue are dropped from the listing but still make the
            // result false.
            var actualInvalidViews = viewsList.Where(v => v.ValidationIssue == StructureValidationIssue.InvalidPattern).ToList();

            var message = "";

            if (actualInvalidViews.Any())
            {
                var viewNames = string.Join(", ", actualInvalidViews.Select(v => $"\"{v.Name}\""));
                message += $"Found {actualInvalidViews.Count} views with invalid pattern format: {viewNames}\n";
            }
            // If none are InvalidPattern, this returns false with an empty message.
            return (false, message.Trim());
        }
    }
}
