/*
 * Drives the dialog that picks a rule type and edits its settings. The constructor creates one
 * sample of every concrete RuleBase subclass in the rules assembly and exposes them through a
 * name-sorted, text-filtered collection view. Choosing a rule in SelectedRuleType copies its name
 * into SearchText and rebuilds SelectedRuleParameters as typed editor parameters from the rule's
 * defaults. For editing, InitializeFromExisting selects the stored rule and then overlays its
 * saved values, and PrepareRuleConfiguration finally gathers the type, parameter values and
 * severity into a RuleConfiguration.
 */
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parameters;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace SelvaRen.UI.ViewModels.Dialogs;
public class AddEditRuleDialogViewModel : ViewModel, IAddEditRuleDialogViewModel
{
    private ObservableCollection<RuleBase> _availableRules;
    private bool _isDropDownOpen;
    private readonly ICollectionView _rulesView;
    private string _searchText;
    private ObservableCollection<RuleParameter> _selectedRuleParameters;
    private RuleBase _selectedRuleType;
    private FindingSeverity _selectedSeverity;
    private readonly IRuleFactory _ruleFactory;
    private bool _isNew = true;

    public AddEditRuleDialogViewModel(IRuleFactory ruleFactory)
    {
        _ruleFactory = ruleFactory ?? throw new ArgumentNullException(nameof(ruleFactory));
        // Severities are listed in the enum's declared order, and Warning is preselected for new
        // rules.
        AvailableSeverities = new ObservableCollection<FindingSeverity>((FindingSeverity[])Enum.GetValues(typeof(FindingSeverity)));
        SelectedRuleParameters = new ObservableCollection<RuleParameter>();
        SelectedSeverity = FindingSeverity.Warning;
        // Only concrete classes deriving from RuleBase in the same assembly as RuleBase are
        // offered; a type the factory cannot build, by returning null or throwing, is left out of
        // the list.
        var types = Assembly.GetAssembly(typeof(RuleBase)).GetTypes()
     .Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(RuleBase)));
        _availableRules = new ObservableCollection<RuleBase>();

        foreach (var type in types)
        {
            try
            {
                var rule = _ruleFactory.CreateRule(type);
                if (rule != null)
                {
                    _availableRules.Add(rule);
                }
            }
            catch (Exception ex)
            {
            }
        }

        _rulesView = CollectionViewSource.GetDefaultView(_availableRules);

        _rulesView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        _rulesView.Filter = FilterRules;
    }

    public ICollectionView AvailableRules => _rulesView;

    public ObservableCollection<FindingSeverity> AvailableSeverities { get; }

    public bool IsDropDownOpen
    {
        get => _isDropDownOpen;
        set
        {
            _isDropDownOpen = value;
            OnPropertyChanged(nameof(IsDropDownOpen));
        }
    }

    public bool IsNew
    {
        get => _isNew;
        set
        {
            _isNew = value;
            OnPropertyChanged(nameof(IsNew));
        }
    }

    public string SearchText
    {
        get => _searchText;
        set
        {
            var newValue = value ?? string.Empty;

            if (_searchText != newValue)
            {
                _searchText = newValue;
                OnPropertyChanged(nameof(SearchText));
                // While adding a new rule, typing opens the dropdown; _isNew is false during
                // editing, so the list stays closed there.
                if (_isNew)
                    IsDropDownOpen = true;
                // Assigning a Filter makes the view re-run it over all rules; the match is a
                // case-insensitive substring test, so "lay" keeps a rule named "Layer Names".
                _rulesView.Filter = item =>
                {
                    if (string.IsNullOrEmpty(_searchText))
                        return true;

                    return (item as RuleBase)?.Name.ToUpperInvariant().Contains(_searchText.ToUpperInvariant()) ?? false;
                };
            }
        }
    }

    public ObservableCollection<RuleParameter> SelectedRuleParameters
    {
        get => _selectedRuleParameters;
        set
        {
            _selectedRuleParameters = value;
            OnPropertyChanged(nameof(SelectedRuleParameters));
        }
    }

    public RuleBase SelectedRuleType
    {
        get => _selectedRuleType;
        set
        {
            // Selections are compared by runtime type, so picking another instance of the same
            // rule class neither replaces the selection nor reloads its parameters.
            if (_selectedRuleType?.GetType() != value?.GetType())
            {
                _selectedRuleType = value;
                // A cleared selection keeps the text typed so far.
                SearchText = _selectedRuleType?.Name ?? SearchText;
                OnPropertyChanged(nameof(SelectedRuleType));
                LoadRuleParameters();
            }
        }
    }

    public FindingSeverity SelectedSeverity
    {
        get => _selectedSeverity;
        set
        {
            _selectedSeverity = value;
            OnPropertyChanged(nameof(SelectedSeverity));
        }
    }

    public void InitializeFromExisting(RuleConfiguration existingRule)
    {
        // Set before selecting the rule type so that the SearchText update triggered by the
        // selection does not open the dropdown.
        _isNew = false;
        SelectedRuleType = existingRule.RuleType;
        SelectedSeverity = existingRule.Severity;
        // Saved values overwrite the defaults just loaded for the rule; saved keys with no
        // matching parameter name are ignored, and parameters missing from the saved set keep
        // their defaults.
        foreach (var param in existingRule.Parameters)
        {
            var ruleParam = SelectedRuleParameters.FirstOrDefault(p => p.Name == param.Key);
            if (ruleParam != null)
            {
                ruleParam.Value = param.Value;
            }
        }
    }

    public RuleConfiguration PrepareRuleConfiguration()
    {
        // Returns null when no rule type is chosen, so callers must check the result before
        // saving.
        if (SelectedRuleType == null || SelectedRuleParameters == null)
            return null;

        try
        {
            var parameters = new Dictionary<string, object>();
            foreach (var param in SelectedRuleParameters)
            {
                // The indexer is used rather than Add, so if two parameters share a name the later
                // value wins instead of throwing.
                parameters[param.Name] = param.Value;
            }

            return new RuleConfiguration
            {
                RuleType = SelectedRuleType,
                Parameters = parameters,
                Severity = SelectedSeverity
            };
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    private bool FilterRules(object item)
    {
        if (string.IsNullOrEmpty(SearchText))
            return true;

        return (item as RuleBase)?.Name.ToUpperInvariant().Contains(SearchText.ToUpperInvariant()) ?? false;
    }

    private void LoadRuleParameters()
    {
        var parameters = new ObservableCollection<RuleParameter>();

        if (SelectedRuleType != null)
        {
            foreach (var param in SelectedRuleType.GetParameters())
            {
                var paramType = param.Value.GetType();
                RuleParameter ruleParam;
                // The Flags test must come before the plain enum test, because a Flags enum also
                // satisfies IsEnum and would otherwise get a single-choice editor.
                if (paramType.IsEnum && Attribute.IsDefined(paramType, typeof(FlagsAttribute)))
                {
                    ruleParam = new EnumFlagsParameter(param.Key, paramType) { Value = param.Value };
                }
                else if (paramType.IsEnum)
                {
                    ruleParam = new EnumRuleParameter(param.Key, paramType) { Value = param.Value };
                }               
                else if (paramType == typeof(string))
                {
                    // String parameters whose key contains either marker phrase get a multiline
                    // editor; any other string gets a single-line one.
                    if (param.Key.Contains("(one per line)"))
                    {
                        ruleParam = new MultilineStringRuleParameter(param.Key) { Value = param.Value };
                    }
                    else if (param.Key.Contains("(format: Name:DefaultValue)"))
                    {
                        ruleParam = new MultilineStringRuleParameter(param.Key) { Value = param.Value };
                    }
                    else
                    {
                        ruleParam = new StringRuleParameter(param.Key) { Value = param.Value };
                    }
                }
                else if (paramType == typeof(int))
                {
                    ruleParam = new IntRuleParameter(param.Key) { Value = param.Value };
                }
                else if (paramType == typeof(bool))
                {
                    ruleParam = new BooleanRuleParameter(param.Key) { Value = param.Value };
                }
                else
                {
                    // Any other value type falls back to a string editor holding the value's
                    // ToString text, with ParameterType recording the original type.
                    ruleParam = new StringRuleParameter(param.Key)
                    {
                        Value = param.Value?.ToString(),
                        ParameterType = paramType
                    };
                }

                parameters.Add(ruleParam);
            }
        }

        // The list is built in a fresh collection and assigned once, so the view sees a single
        // property change rather than one per parameter.
        SelectedRuleParameters = parameters;
    }
}
