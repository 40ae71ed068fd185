/*
 * Creates rule instances by type through the Autofac container, limited to the concrete rule
 * classes found in this assembly.
 */
using Autofac;
using SelvaRen.Rules.Models;
using SelvaRen.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Factories
{
    public class RuleFactory : IRuleFactory
    {
        private readonly IComponentContext _context;
        private readonly ISet<Type> _registeredRuleTypes;

        public RuleFactory(IComponentContext context)
        {
            _context = context;
            // The scan runs once, in the constructor. It collects every non-abstract type in
            // RuleBase's assembly that derives from RuleBase, so a rule class added to this
            // assembly is accepted without further listing.
            _registeredRuleTypes = typeof(RuleBase)
                .Assembly
                .GetTypes()
                .Where(t => !t.IsAbstract && typeof(RuleBase).IsAssignableFrom(t))
                .ToHashSet();
        }

        public RuleBase CreateRule(Type ruleType)
        {
            // A type outside the scanned set is rejected with an ArgumentException before the
            // container is asked for it.
            if (!_registeredRuleTypes.Contains(ruleType))
            {
                throw new ArgumentException($"Unknown rule type: {ruleType.FullName}", nameof(ruleType));
            }

            // The rule's dependencies come from the container. Any resolution failure is rethrown
            // as an InvalidOperationException that names the rule and keeps the original exception
            // as its inner exception. The returned rule still holds its default parameters until
            // SetParameters is called.
            try
            {
                return (RuleBase)_context.Resolve(ruleType);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    $"Failed to create rule {ruleType.Name}. Ensure all dependencies are registered.", ex);
            }
        }



    }
}
