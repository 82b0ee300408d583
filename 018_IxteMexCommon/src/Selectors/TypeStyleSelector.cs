using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

// ReSharper disable once CheckNamespace
namespace IxteMex.Common.Selectors
{
	/// <summary>
	/// Represents a style selector that provides styles for items depending on their types.
	/// </summary>
	[ContentProperty("Options")]
	public class TypeStyleSelector : StyleSelector
	{
		/// <summary>
		/// The default type constant which used when no default value specified.
		/// </summary>
		public static readonly Type Default = typeof(TypeStyleSelector);

		/// <summary>
		///  Gets or sets a dictionary of types and appropriate styles.
		/// </summary>
		public IDictionary Options { get; set; }

		/// <summary>
		/// The first matching key in enumeration order wins, so a base type key can hide a more
		/// specific one; with no match and no Default key the result is null.
		/// </summary>
		public override Style SelectStyle(object item, DependencyObject container)
		{
			foreach (var objTyp in Options.Keys)
				if (((Type)objTyp).IsInstanceOfType(item))
					return (Style)Options[objTyp];
			return Options.Contains(Default) ? (Style)Options[Default] : null;
		}
	}
}
