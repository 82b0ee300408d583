namespace Brarovo.Common.Extensions
{
	/// <summary>
	/// Extension for nullable value types; it only forwards to GetValueOrDefault.
	/// </summary>
	public static class ValueTypeExtensions
	{
		/// <summary>
		/// Get the value or fake default for nullable type.
		/// </summary>
		/// <typeparam name="T">Nullable type.</typeparam>
		/// <param name="value">Value or null.</param>
		/// <returns>Value if present, otherwise the default value of <typeparamref name="T"/>.</returns>
		[System.Obsolete("Выпиливать по мере возможности. Добавлено в места использования некорректных свойств, сгенерированных старым ClassConverter'ом (RMS-35418).")]
		public static T GetValueOrFakeDefault<T>(this System.Nullable<T> value) where T : struct
		{
			// A null value yields default(T), so a null int? returns 0 and the caller can no
			// longer tell a missing value from a real zero.
			return value.GetValueOrDefault();
		}
	}
}
