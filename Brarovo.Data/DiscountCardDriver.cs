using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер карты
	/// </summary>
	[DataClass("DiscountCardDriver")]
	public partial class DiscountCardDriver : DiscountDriver
	{
		/// <summary>Конструктор для RPC</summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.", false)]
		public DiscountCardDriver() // для рпц
		{
		}

		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="device">Устройство</param>
		public DiscountCardDriver(DiscountDevice device) : base(device)
		{
		}
	}
}
