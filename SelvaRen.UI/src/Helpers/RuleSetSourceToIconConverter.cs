/*
 * Binding converter that picks an icon for a rule set's source: Folder24 for Local, Person24 for
 * Cloud, and Question24 for any other enum value or any input that is not a RuleSetSource,
 * including null.
 */
using SelvaRen.Rules.Models.Enums;
using System;
using System.Globalization;
using System.Windows.Data;
using Wpf.Ui.Controls;

namespace SelvaRen.UI.Helpers
{
	public class RuleSetSourceToIconConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is RuleSetSource source)
			{
				return source switch
				{
					RuleSetSource.Local => SymbolRegular.Folder24, // Local file icon
					RuleSetSource.Cloud => SymbolRegular.Person24, // Cloud icon
					_ => SymbolRegular.Question24 // Unknown source icon
				};
			}
			return SymbolRegular.Question24; // Default icon for unexpected values
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
