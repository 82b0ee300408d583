using System.Runtime.CompilerServices;

namespace Brarovo.Framework.Common.Search {
	/// <summary>
	/// Contains is true when a shares any flag with b, not only all of them; b of zero gives false.
	/// </summary>
	internal static class SearcherModePropertyExtensions {
		/// <summary>
		/// Общий способ проверки наличия флага в его комбинации с другим(и)
		/// </summary>
		public static bool Contains(this PropertySearchMode a, PropertySearchMode b) { return (a & b) > 0; }
	}
}
