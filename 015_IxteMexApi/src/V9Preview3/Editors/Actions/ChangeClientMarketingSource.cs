/*
 * Replaces a client's marketing source as one action of an edit session. PreCheckArguments
 * requires only a client, and CheckEntityStubs validates a stub that refers to a newly created
 * client. WriteChanges resolves the client builder, writes the converted marketing source (or
 * null) onto it, and registers the builder as changed in the session cache. The action takes no
 * locks and demands no permissions.
 */
namespace IxteMex.Api.V9Preview3.Editors.Actions
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using JetBrains.Annotations;
	using Brarovo.Data;
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.EntityBuilders;
	using Brarovo.CashServer.Services.EntityBuilders.Common;
	using Brarovo.Framework.Data;
	using IxteMex.Api.Data.Brd;
	using IxteMex.Api.Data.Cooking;
	using IxteMex.Api.Data.Menu;
	using IxteMex.Api.Data.Menu.Guaranteed;
	using IxteMex.Api.Data.Menu.Order;
	using IxteMex.Api.Data.Orders;
	using IxteMex.Api.Data.Release2;
	using IxteMex.Api.Data.Security;
	using IxteMex.Api.Data.Stubs;
	using IxteMex.Api.Data.ViewModels;
	using IxteMex.Api.Editors;
	using IxteMex.Api.Editors.Stubs;
	using IxteMex.Api.Exceptions;

	using BalanceThresholds = IxteMex.Api.Attributes.Stubs.BalanceThresholds;
	using GuestStub = IxteMex.Api.Data.Stubs.GuestStub;
	using ICashSession = IxteMex.Api.Data.Cash.ICashSession;
	using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
	using IDishItem = IxteMex.Api.Data.Orders.IDishItem;
	using IModifier = IxteMex.Api.Data.Menu.IModifier;
	using IParallelGroup = IxteMex.Api.Data.Orders.IParallelGroup;
	using IPreorderInfo = IxteMex.Api.Data.Recipient.IPreorderInfo;
	using IWaitSheet = IxteMex.Api.Data.Cooking.IWaitSheet;
	using LoginResult = IxteMex.Api.Data.Security.LoginResult;
	using MaskChar = IxteMex.Api.Attributes.MaskChar;
	using GuaranteedLimitViewModel = IxteMex.Api.Data.ViewModels.GuaranteedLimitViewModel;
	using ReportedDateType = IxteMex.Api.Data.Orders.ReportedDateType;
	using BrarovoEventAttribute = IxteMex.Api.Attributes.BrarovoEventAttribute;
	using ServerRestrictionAttribute = IxteMex.Api.Attributes.ServerRestrictionAttribute;
	using ClientStub = IxteMex.Api.Data.Stubs.ClientStub;

	/// <summary>
	/// Represents a client marketing source change.
	/// </summary>
	[Serializable]
	[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
	internal sealed class ChangeClientMarketingSource : IEditActionBase
	{
		/// <summary>
		/// MarketingSource is not checked in PreCheckArguments, so a null value is a valid request
		/// and clears the client's marketing source.
		/// </summary>
		private static void Apply(IMarketingSource marketingSource, ICustomerBuilder client, SessionContext context)
		{
			// A null source is stored as null without calling the converter. Any other source is
			// passed through EditSessionWriter.GetMarketingSource, and its result is what the
			// builder holds.
			client.MarketingSource = marketingSource == null ? null : EditSessionWriter.GetMarketingSource(marketingSource);
		}

		/// <summary>
		/// Gets new marketing source.
		/// </summary>
		public IMarketingSource MarketingSource { get; set; }

		/// <summary>
		/// Gets the client.
		/// </summary>
		public IClientStub Client { get; set; }

		/// <summary>
		/// Yields nothing, so no entity is locked for this change.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			yield break;
		}

		/// <summary>
		/// An empty sequence means no permission check applies to this action.
		/// </summary>
		IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Brarovo.Data.Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Client is the only required argument. WriteChanges cannot resolve a builder without
			// it.
			if (Client == null)
			{
				throw new ArgumentNullException("ChangeClientMarketingSource.Client");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var marketingSource = MarketingSource;
			// Resolves the stub using both this session's created entities and the cached
			// entities.
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(marketingSource, client, context);
			// Called after Apply, so the builder registered as changed already carries the new
			// marketing source.
			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only new-entity stubs are checked. The cast requires such a stub to be a
			// NewEntityStub.
			if (Client is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
			}
		}
	}
}
