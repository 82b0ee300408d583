using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

// ReSharper disable once CheckNamespace
namespace IxteMex.Common.Selectors
{
	/// <summary>
	/// Represents a selector for templates which actual type is detected by a dictionary.
	/// </summary>
	[ContentProperty("Options")]
	public class DictionaryDataTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// The default type constant which used when no default value specified.
		/// </summary>
		public static readonly Type Default = typeof(DictionaryDataTemplateSelector);

		/// <summary>
		/// Gets or sets a dictionary of types and appropriate data templates.
		/// </summary>
		public IDictionary Options { get; set; }

		/// <summary>
		/// Keys are tried in dictionary enumeration order and the first type the item is an
		/// instance of wins, so a base type can shadow a derived one. Every key must be a Type, or
		/// the cast throws.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			foreach (var objTyp in Options.Keys)
				if (((Type)objTyp).IsInstanceOfType(item))
					return (DataTemplate)Options[objTyp];
			// The Default key is only a fallback when no other key matched; with no Default entry
			// the result is null. Options must be set, or the loop throws.
			return Options.Contains(Default) ? (DataTemplate)Options[Default] : null;
		}
	}
}
