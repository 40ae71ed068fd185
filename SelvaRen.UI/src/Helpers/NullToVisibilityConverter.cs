/*
 * Binding converter that collapses an element when the bound value is null and makes it visible
 * otherwise; Collapsed also frees the element's layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SelvaRen.UI.Helpers
{
	internal sealed class NullToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value == null ? Visibility.Collapsed : Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
