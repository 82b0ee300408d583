/*
 * Passes identifier code checks and verifications from the server to a plugin's remote identifier
 * code handler. Each call makes a fresh Projector and projects the order first. The item, modifier
 * and parent item projections then take that order's prices, discounts and taxes from the same
 * projector, keyed by the server order. The plugin's answer is converted back to the server's
 * result type. The handler's source key and description are copied once at construction.
 */
extern alias IxteMexApiV10Preview1;
using log4net;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.Common.Devices;
using IxteMex.Api.Ipc;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;

namespace IxteMex.Api.V10Preview1.Device {
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed partial class IdentifierCodeHandlerWrapper : IIdentifierCodeHandlerWrapper
	{
		private readonly ILog log;
		private readonly IPluginHost plugin;
		private readonly IRemotableIdentifierCodeHandler identifierCodeHandler;

		public IdentifierCodeHandlerWrapper(
			IRemotableIdentifierCodeHandler identifierCodeHandler,
			ILog log,
			IPluginHost plugin
		) {
			this.identifierCodeHandler = identifierCodeHandler;
			this.log = log;
			this.plugin = plugin;

			// Read once here; later changes on the handler are not reflected.
			this.SourceKey = identifierCodeHandler.SourceKey;
			this.Description = identifierCodeHandler.Description;
		}

		public string SourceKey {
			get;
		}

		public string Description {
			get;
		}

		/// <summary>
		/// Projects the order and the product item, asks the plugin whether it handles the code,
		/// and converts its answer with ConvertFromApi. isDeleteMark is passed through unchanged.
		/// </summary>
		public IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IProductOrderItem orderItem, string code, bool isDeleteMark) {
			var projector = new Projector();
			var apiOrder = projector.CreateFrom(order);
			// The price, discount and tax lookups use the server order as the key on the same
			// projector that projected it.
			var apiOrderItem = projector.CreateFrom(
				orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order],
				projector.OrdersTaxes[order]);
			var result = identifierCodeHandler.CheckIdentifierCodeSupport(
				apiOrder,
				apiOrderItem,
				code,
				isDeleteMark
			);
			
			return result.ConvertFromApi();
		}
		
		/// <summary>
		/// Projects a modifier together with its parent item. The modifier takes the parent's
		/// product size, and a null parent gives the modifier projection a null size.
		/// </summary>
		public IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, string code, bool isDeleteMark) {
			var projector = new Projector();
			var apiOrder = projector.CreateFrom(order);
			var apiModifierItem = projector.CreateFrom(
				modifierItem, parentOrderItem?.ProductSize, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);
			// The parent item is projected on its own too, and the plugin receives both
			// projections.
			var apiParentOrderItem = projector.CreateFrom(
				parentOrderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order],
				projector.OrdersTaxes[order]);
			var result = identifierCodeHandler.CheckIdentifierCodeSupport(
				apiOrder,
				apiModifierItem,
				apiParentOrderItem,
				code,
				isDeleteMark
			);
			
			return result.ConvertFromApi();
		}

		/// <summary>
		/// The stored code goes to the plugin as the API's code; its verdict comes back as the server's
		/// result (OrderItemIdentifierCodeExtensions convert both ways).
		/// </summary>
		public CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IProductOrderItem orderItem, OrderItemIdentifierCode code)
		{
			var projector = new Projector();
			// C# evaluates the arguments left to right, so the order is projected before the
			// item's lookups by that order.
			return identifierCodeHandler.VerifyIdentifierCode(
				projector.CreateFrom(order),
				projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
				code.ConvertToApi())
				.ConvertToBrarovo();
		}

		/// <summary>
		/// Follows the overload above, with the modifier taking the parent's product size (null
		/// when there is no parent) and the parent projected separately.
		/// </summary>
		public CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, OrderItemIdentifierCode code)
		{
			var projector = new Projector();
			return identifierCodeHandler.VerifyIdentifierCode(
				projector.CreateFrom(order),
				projector.CreateFrom(modifierItem,
					parentOrderItem?.ProductSize,
					order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
				projector.CreateFrom(parentOrderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
				code.ConvertToApi())
				.ConvertToBrarovo();
		}
	}
}
