using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Тип резерва.
	/// </summary>
	[Flags]
	public enum ReserveType
	{
		/// <summary>
		/// Резерв.
		/// </summary>
		Reserve = 1,
		/// <summary>
		/// Банкет.
		/// </summary>
		Banquet = 2
	}
}
