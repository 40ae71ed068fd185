/*
 * Resolves a page name to a Type: " Home " becomes "homepage", matched case-insensitively against
 * type names cached once from namespaces under Wpf.Ui.Gallery.Views.Pages; no match returns null.
 */
using System;
using System.Linq;

namespace SelvaRen.UI.Helpers
{
	internal sealed class NameToPageTypeConverter
	{
		private static readonly Type[] PageTypes = System.Reflection.Assembly
			.GetExecutingAssembly()
			.GetTypes()
			.Where(t => t.Namespace?.StartsWith("Wpf.Ui.Gallery.Views.Pages") ?? false)
			.ToArray();

		public static Type Convert(string pageName)
		{
			pageName = pageName.Trim().ToLower() + "page";

			return PageTypes
				.FirstOrDefault(singlePageType => singlePageType.Name.Equals(pageName, StringComparison.CurrentCultureIgnoreCase));
		}
	}
}
