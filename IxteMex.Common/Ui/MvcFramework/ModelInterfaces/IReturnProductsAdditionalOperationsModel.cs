/*
 * Defines the extra options around a product return. Each option list (sections, order types,
 * taxation systems, removal types and plugin actions) is paired with a flag saying whether it is
 * shown.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IReturnProductsAdditionalOperationsModel : IDisposable
	{
		IReturnProductsModel ReturnProductsModel { get; }

		IReadOnlyCollection<IRestaurantSection> RestaurantSections { get; }
		bool ShowRestaurantSections { get; }

		IReadOnlyCollection<IOrderType> OrderTypes { get; }
		bool ShowOrderTypes { get; }

		IReadOnlyCollection<TaxationSystem> TaxationSystems { get; }
		bool ShowTaxationSystems { get; }

		IReadOnlyList<IRemovalTypeModel> RemovalTypes { get; }
		bool ShowRemovalTypes { get; }

		/// <summary>
		/// Plugin buttons are typed by a tuple of plugin id and cash register, and by
		/// IScreenToNavigate.
		/// </summary>
		IReadOnlyCollection<IPluginButton<(Guid PluginId, ICashRegister CashRegister), IScreenToNavigate>> PluginActions { get; }
		bool ShowPerformPluginAction { get; }
		string PluginActionsButtonText { get; }
    }
}
