/*
 * Stores a named, typed setting value and raises PropertyChanged after each assignment to Name,
 * ParameterType or Value, so listeners re-read that property.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SelvaRen.Rules.Parameters
{
    public abstract class RuleParameter : INotifyPropertyChanged
    {
        private string _name;
        private Type _parameterType;
        private object _value;

        /// <summary>
        /// Only the name is set here, and no change event fires; ParameterType and Value stay null
        /// until assigned.
        /// </summary>
        protected RuleParameter(string name)
        {
            _name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get => _name;
            set 
            { 
                _name = value; 
                OnPropertyChanged();
            }
        }

        public Type ParameterType
        {
            get => _parameterType;
            set 
            { 
                _parameterType = value; 
                OnPropertyChanged();
            }
        }

        public virtual object Value
        {
            get => _value;
            // Every assignment raises the event, even when the value is unchanged.
            set 
            { 
                _value = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, such as "Value"; with no
        /// subscribers the null-conditional skips the call.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
