using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>Модель блюда, найденного через меню</summary>
    public interface IProductItemSearchModel
    {
	    /// <summary>Блюдо</summary>
	    IProductModel Product { get; }

		/// <summary>Количество</summary>
		decimal Amount { get; }

		/// <summary>Количество к отображению</summary>
		string AmountString { get; }

		/// <summary>Цена</summary>
		decimal Price { get; }

	    /// <summary>
		/// Текст найденного сопоставления. Возможные значения:
		///  * "по штрихкоду XXX"
		///  * "по номеру XXX"
		///  * "по быстрому коду XXX"
		///  * "по мере измерения XXX
		/// Если поиск осуществляется по двум параметрам, то данный текст будет отображен для обоих.
		/// </summary>
		string MatchText { get; }

		/// <summary>
		/// Barcode this product was matched by.
		/// </summary>
		BarcodeContainer Barcode { get; }
	}
}
