/*
 * Gathers the choices shown on the additional operations part of the product return screen:
 * restaurant sections, order types, taxation systems, removal types and plugin buttons. The
 * constructor reads all of them once, from ServiceFactory.Instance and the given return model, so
 * later changes are not picked up. Each Show flag is true only when its list has more than one
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Localization.Resources;


namespace IxteMex.Model
{
	internal sealed class ReturnProductsAdditionalOperationsModel : DisposableModelBase<ReturnProductsAdditionalOperationsModel>, IReturnProductsAdditionalOperationsModel
	{
		public ReturnProductsAdditionalOperationsModel([NotNull] IReturnProductsModel returnProductsModel)
		{
			if (returnProductsModel == null)
			{
				throw new ArgumentNullException(nameof(returnProductsModel));
			}

			ReturnProductsModel = returnProductsModel;

			RestaurantSections = ServiceFactory.Instance.Config.Group.Current.RestaurantSections;
			OrderTypes = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IOrderType>();
			TaxationSystems = ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder();

			// Removal types are filtered by WithWriteOff as it stands now; changing it later does
			// not refilter this list.
			var applicableRemovalTypes = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IRemovalType>(rt => rt.IsValidForReturnProducts(ReturnProductsModel.WithWriteOff));
			// ToList fixes the wrapped list, so Count and the index order stay stable for the
			// screen.
			RemovalTypes = applicableRemovalTypes
				.Select(removalType => new RemovalTypeModel(removalType, true))
				.ToList();

			PluginActions = ServiceFactory.Instance.ApiExtensions.ProductsReturnScreenButtons;
			// The plugin button appears only with a current order and at least one plugin action.
			ShowPerformPluginAction = ReturnProductsModel.CurrentOrderInfo != null && PluginActions.Any();
			// With exactly one action, the button shows that action's caption; with several, it
			// shows the shared localized text.
			PluginActionsButtonText = PluginActions.Count == 1 ? PluginActions.First().Caption : AdditionalOperationsLocalResources.Plugins;
		}

		public IReturnProductsModel ReturnProductsModel { get; }

		public IReadOnlyCollection<IRestaurantSection> RestaurantSections { get; }

		/// <summary>
		/// With one section (or none) there is nothing to choose, so the selector stays hidden.
		/// </summary>
		public bool ShowRestaurantSections => RestaurantSections.Count > 1;

		public IReadOnlyCollection<IOrderType> OrderTypes { get; }

		public bool ShowOrderTypes => OrderTypes.Count > 1;

		public IReadOnlyCollection<TaxationSystem> TaxationSystems { get; }

		public bool ShowTaxationSystems => TaxationSystems.Count > 1;

		public IReadOnlyList<IRemovalTypeModel> RemovalTypes { get; }

		public bool ShowRemovalTypes => RemovalTypes.Count > 1;

		public IReadOnlyCollection<IPluginButton<(Guid, ICashRegister), IScreenToNavigate>> PluginActions { get; }

		public bool ShowPerformPluginAction { get; }

		public string PluginActionsButtonText { get; }
	}
}
