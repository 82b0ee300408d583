using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.CustomControls;
using IxteMex.Common.MVCFramework.ModelInterfaces.Search;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель для контрола поиска блюда по цифровому пину</summary>
	public interface IProductSearchModel : IDisposable
	{
		/// <summary>Состояние нампада для ввода цифрового пина</summary>
		IDigitStringValueInputModel BarcodeNumpadState { get; }
		/// <summary>
		/// These flags choose which fields the search compares: number, fast code or barcode.
		/// </summary>
		bool NeedSearchByNumber { get; set; }
		bool NeedSearchByFastCode { get; set; }
		bool NeedSearchByBarcode { get; set; }
		/// <summary>
		/// Found product the user picked.
		/// </summary>
		IProductItemSearchModel SelectedProduct { get; set; }
		/// <summary>
		/// Products the search matched; FoundProductsCount gives how many.
		/// </summary>
		IReadOnlyObservableCollection<IProductItemSearchModel> FoundProducts { get; }
		/// <summary>
		/// Current stage or result of the search.
		/// </summary>
		ProductSearchStatus SearchStatus { get; }
		int FoundProductsCount { get; }

		/// <summary>Видимость части с найденным блюдом</summary>
		bool IsProductSearchVisible { get; set; }

		/// <summary>Возвращает список продуктов найденных по штрих-коду</summary>
		IReadOnlyCollection<IProductModel> Products { get; }

		/// <summary> Возвращает прокси-список </summary>
		IScrollProxyList ScrollProxyFoundProducts { get; }

		/// <summary>
		/// Clears the input and the results.
		/// </summary>
		void ResetSearch();
	}
}
