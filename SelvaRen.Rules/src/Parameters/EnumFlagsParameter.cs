/*
 * Exposes a [Flags] enum as a rule parameter, with one selectable option for each nonzero enum
 * member so that a UI can toggle flags one at a time. Setting Value stores the enum, syncs every
 * option's IsSelected from it and raises a change notification. Toggling an option fires
 * SelectionChanged, which ORs together all selected flags and writes the result back through
 * Value. A guard field keeps the sync from re-entering that rebuild. Handlers are attached only
 * when Value is first set, so before then toggling options leaves Value null and unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace SelvaRen.Rules.Parameters
{
    public class EnumFlagsParameter : RuleParameter
    {
        private readonly Type _enumType;
        private Enum _value;
        private bool _updatingFlagOptions;

        /// <summary>
        /// Rejects non-enum types and enums without FlagsAttribute before any options are built.
        /// </summary>
        public EnumFlagsParameter(string name, Type enumType) : base(name)
        {
            if (!enumType.IsEnum)
                throw new ArgumentException("Type must be an enum", nameof(enumType));
            if (!Attribute.IsDefined(enumType, typeof(FlagsAttribute)))
                throw new ArgumentException("Enum type must be marked with [Flags]", nameof(enumType));

            _enumType = enumType;
            ParameterType = enumType;

            // Populate FlagOptions with a dynamic list of enum flags (excluding zero-bit)
            var flags = Enum.GetValues(enumType).Cast<Enum>()
                .Where(v => Convert.ToInt32(v) != 0);
            FlagOptions = new ObservableCollection<FlagOption>(flags.Select(v => new FlagOption(v)));
        }

        // Exposed property for UI binding.
        public ObservableCollection<FlagOption> FlagOptions { get; }

        public override object Value
        {
            get => _value;
            set
            {
                // Null, or a value of another type, is silently ignored, with no notification
                // raised.
                if (value is Enum enumValue && enumValue.GetType() == _enumType)
                {
                    _value = enumValue;
                    UpdateFlagOptions();
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        private void OnFlagSelectionChanged(object sender, EventArgs e)
        {
            if (_updatingFlagOptions)
                return;

            // When any flag is toggled, rebuild the combined Value.
            int combined = 0;
            // With options worth 1 and 4 selected, combined becomes 5, which is turned back into
            // the enum type and assigned through Value.
            foreach (var option in FlagOptions.Where(o => o.IsSelected))
            {
                combined |= Convert.ToInt32(option.Flag);
            }
            Value = (Enum)Enum.ToObject(_enumType, combined);
        }

        private void UpdateFlagOptions()
        {
            // While this is true, each IsSelected change below fires SelectionChanged, and the
            // handler returns early rather than rebuilding Value from a half-updated set of
            // options.
            _updatingFlagOptions = true;
            try
            {
                // For each flag option, set IsSelected based on whether it is included in the current value.
                foreach (var option in FlagOptions)
                {
                    // A multi-bit member shows as selected only when all of its bits are set; for
                    // a member worth 3, the value 1 leaves it cleared.
                    option.IsSelected = _value.HasFlag(option.Flag);
                    // Attach an event handler for dynamic updates.
                    option.SelectionChanged -= OnFlagSelectionChanged;
                    option.SelectionChanged += OnFlagSelectionChanged;
                }
            }
            finally
            {
                _updatingFlagOptions = false;
            }
        }

        // A wrapper class that pairs an enum flag value with a display name and IsSelected state.
        public class FlagOption : INotifyPropertyChanged
        {
            private bool _isSelected;

            public FlagOption(Enum flag)
            {
                Flag = flag;
                DisplayName = flag.ToString();
            }

            public string DisplayName { get; }
            public Enum Flag { get; }
            public event PropertyChangedEventHandler PropertyChanged;
            public event EventHandler SelectionChanged;

            public bool IsSelected
            {
                get => _isSelected;
                set
                {
                    // Events fire only on a real change, so setting the same state again raises
                    // nothing.
                    if (_isSelected != value)
                    {
                        _isSelected = value;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                        SelectionChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
