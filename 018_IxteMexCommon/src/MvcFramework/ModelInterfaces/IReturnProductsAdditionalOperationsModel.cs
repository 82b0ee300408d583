/*
 * Contract for the extra options of a product return: it points back to the return model and
 * offers restaurant sections, order types, taxation systems, removal types and plugin actions
 * typed by a Guid and cash register pair.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;

using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель для контрола дополнительных параметров</summary>
	public interface IReturnProductsAdditionalOperationsModel
	{
		IReturnProductsModel ReturnProductsModel { get; }

		IReadOnlyCollection<IRestaurantSection> RestaurantSections { get; }
		/// <summary>
		/// Each choice list is paired with a Show flag that the view reads to decide whether that
		/// choice is displayed.
		/// </summary>
		bool ShowRestaurantSections { get; }

		IReadOnlyCollection<IOrderType> OrderTypes { get; }
		bool ShowOrderTypes { get; }

		IReadOnlyCollection<TaxationSystem> TaxationSystems { get; }
		bool ShowTaxationSystems { get; }

		IReadOnlyList<IRemovalType> RemovalTypes { get; }
		bool ShowRemovalTypes { get; }

		/// <summary>Действия плагина</summary>
		IReadOnlyCollection<IPluginButton<(Guid, ICashRegister), IScreenToNavigate>> PluginActions { get; }

		/// <summary>Показывать ли кнопку действий плагина</summary>
		bool ShowPerformPluginAction { get; }

		/// <summary>Текст над кнопкой действий плагина</summary>
		string PluginActionsButtonText { get; }
	}
}
