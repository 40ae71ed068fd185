/*
 * Binding converter that yields true when the bound enum value equals the member named by the
 * converter parameter; a leading "!" negates that result. ConvertBack parses the name, with any
 * "!" removed, into the target enum type.
 */
using System;
using System.Windows.Data;

namespace SelvaRen.UI.Helpers
{
	internal sealed class EnumToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string enumString = parameter as string
				?? throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");

			var isInverted = false;
			var baseEnumName = enumString;

			if (enumString.StartsWith("!"))
			{
				isInverted = true;
				baseEnumName = enumString.Substring(1);
			}

			// Null or non-enum input returns false before inversion is applied, so a parameter
			// like "!X" also gives false for null.
			if (value == null || !value.GetType().IsEnum)
			{
				return false;
			}

			var result = Enum.Parse(value.GetType(), baseEnumName).Equals(value);
			return isInverted ? !result : result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string enumString = parameter as string
				?? throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");

			if (enumString.StartsWith("!"))
			{
				enumString = enumString.Substring(1);
			}

			return Enum.Parse(targetType, enumString);
		}
	}
}
