/*
 * Builds a log-message suffix " (expression: value)" from the caller's argument expression, or an
 * empty string when the value is null.
 */
using System;
using System.Runtime.CompilerServices;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Lib extensions for logging entities.
	/// </summary>
	public static class LogExtensions
	{
		public static string ToLogStringOrEmpty<T>(this T source, [CallerArgumentExpression("source")] string name = null) =>
			name == null ? throw new ArgumentNullException(nameof(name)) :
			source != null ? $" ({name}: {source})" : string.Empty;
	}
}
