using System.Windows;

namespace IxteMex.Common.ValueConverters {
	/// <summary>
	/// Содержит методы расширения (extension-методы) для получения casted результатов конвертации в заранее созданные объекты
	/// </summary>
	public static class ValueConvertersExtensions {
		#region ToBoxedBool

		/// <summary>
		/// A single boxed instance per value means converters never allocate a new box for each
		/// true or false result.
		/// </summary>
		private static readonly object TrueValue = true;
		private static readonly object FalseValue = false;

		/// <summary>
		/// Returns one of the two shared boxed objects, so the result must not be treated as a
		/// fresh instance.
		/// </summary>
		public static object ToBoxedBool(this bool value) {
			return value ? TrueValue : FalseValue;
		}

		#endregion -- ToBoxedBool ---
	}
}
