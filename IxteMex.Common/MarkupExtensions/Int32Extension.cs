namespace IxteMex.Common.MarkupExtensions {
	using System;
	using System.Windows.Markup;

	/// <summary>
	/// Расширение разметки для задания типа <see cref="int"/>.
	/// </summary>
	public class Int32Extension : MarkupExtension
	{
		/// <summary>
		/// XAML converts the argument text to int here, so the target receives a boxed Int32 rather
		/// than a string.
		/// </summary>
		public Int32Extension(int value)
		{
			Value = value;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return Value;
		}

		private object Value { get; set; }
	}
}
