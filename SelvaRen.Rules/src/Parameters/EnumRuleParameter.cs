/*
 * Wraps an enum type as a rule parameter and builds a list up front: one item for each value
 * returned by Enum.GetValues, pairing the boxed value with display text from EnumDisplayHelper,
 * for a picker to bind to.
 */
using SelvaRen.Rules.Models;
using SelvaRen.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Parameters
{
    public class EnumRuleParameter : RuleParameter
    {
        private readonly List<EnumValueItem> _enumValues;

        public EnumRuleParameter(string name, Type enumType) : base(name)
        {
            ParameterType = enumType;
            _enumValues = Enum.GetValues(enumType).Cast<object>()
                .Select(v => new EnumValueItem
                {
                    Value = v,
                    DisplayText = EnumDisplayHelper.GetDisplayText(v)
                })
                .ToList();
        }

        public List<EnumValueItem> EnumValues => _enumValues;
    }
}
