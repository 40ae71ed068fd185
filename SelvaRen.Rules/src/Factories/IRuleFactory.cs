/*
 * Creates a rule from its type; RuleConverter calls it once for each rule it reads.
 */
using System;
using SelvaRen.Rules.Models;

namespace SelvaRen.Rules.Factories
{
    public interface IRuleFactory
    {
        RuleBase CreateRule(Type ruleType);
    }
}
