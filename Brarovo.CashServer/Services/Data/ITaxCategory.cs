using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Tax category.
	/// </summary>
	public interface ITaxCategory : IServerEntity
	{
		/// <summary>
		/// Tax percent.
		/// </summary>
		decimal VatPercent { get; }
		/// <summary>
		/// Display name of the tax category.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Признак расчетной ставки.
		/// </summary>
		bool IsCalculated { get; }
		/// <summary>
		/// Produces the shared Brarovo.Data form of this tax category.
		/// </summary>
		Brarovo.Data.TaxCategory ConvertTo();
	}
}
