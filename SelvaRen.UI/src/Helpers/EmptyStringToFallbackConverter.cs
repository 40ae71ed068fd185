/*
 * Binding converter that replaces an empty string with the converter parameter's text, or "No
 * value" when there is no parameter; null and all other values pass through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SelvaRen.UI.Helpers
{
	public class EmptyStringToFallbackConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is string str && string.IsNullOrEmpty(str))
				return parameter?.ToString() ?? "No value";
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
