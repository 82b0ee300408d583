using System.Xml.Serialization;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Per-unit and whole-quantity tax amounts.
	/// </summary>
	public interface ITaxSumEntry
	{
		/// <summary>
		/// Сумма налога за единицу
		/// </summary>
		decimal Single { get; }

		/// <summary>
		/// Сумма налога за всё количество
		/// </summary>
		decimal Total { get; }
	}
}
