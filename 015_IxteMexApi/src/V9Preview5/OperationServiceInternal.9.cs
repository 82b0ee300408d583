/*
 * Exposes the operation service to plugins as explicit IOperationServiceInternal members, and
 * every member follows one sequence. It logs the call and its arguments with Log4MethodStart,
 * throws ArgumentNullException for required null arguments, and for some methods rejects a service
 * whose extensionPoint is not the zero value of ExtensionPoints. IUser, IKitchenOrder and
 * ITerminal arguments are resolved to sources before the guarded block, while credentials are
 * resolved with GetUser inside it. Inside a using block over PreventDisposing, the plugin name is
 * logged and a class member of the same or a similar name does the work. Results are returned as
 * they are, passed through a Data.Projector, or, for handler registrations, given to
 * plugin.AddResource and wrapped in a RemotableDisposable, and a trace line closes each call.
 */
using JetBrains.Annotations;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using ITerminal = IxteMex.Api.Data.Organization.ITerminal;

using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

using IUser = IxteMex.Api.Data.Security.IUser;
namespace IxteMex.Api.V9Preview5
{
	
	#pragma warning disable 1591
	
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Registers a callback that takes a unique id and a Document and returns a Document. A
		/// null callback throws before PreventDisposing is entered, so nothing is registered.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler( RemotableFunc<(Guid uniqueId, Document document), Document> callback )
		{
			Log4MethodStart( "RegisterAfterFormatDocumentHandler", this.Log, callback );
			if( callback == null ) throw new ArgumentNullException( "callback");

			// Every step that touches plugin or the inner operation runs while the
			// PreventDisposing handle is held; the argument checks above throw without ever taking
			// it.
			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name );
				// The unqualified call binds to a class member, not to this explicit interface
				// implementation, so it does not recurse. The same registration object is first
				// given to plugin.AddResource and then wrapped, so if wrapping threw, the plugin
				// would already hold it.
				var _result = RegisterAfterFormatDocumentHandler( callback ); plugin.AddResource( _result );
				// The caller receives the RemotableDisposable built around _result, not _result
				// itself, and the trace line records the wrapper's string form.
				var return_value_628a00820607469fa0cb2349acb5bf17 = new RemotableDisposable( _result );
				this.Log.Trace( "End method RegisterAfterFormatDocumentHandler with " + return_value_628a00820607469fa0cb2349acb5bf17 );
				return return_value_628a00820607469fa0cb2349acb5bf17;
			}
		}

		IProduct IOperationServiceInternal.GetProductByBarcode( string barcode, bool includeDeleted )
		{
			// Only barcode is checked; includeDeleted is a plain bool and is logged and forwarded
			// unchanged.
			Log4MethodStart( "GetProductByBarcode", this.Log, barcode, includeDeleted );
			if( barcode == null ) throw new ArgumentNullException( "barcode");

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name );
				// A fresh Data.Projector is made for this one call, and the caller gets whatever
				// its CreateFrom makes of the lookup result.
				var return_value_11f2ca6699e64c15a1a23169d295ac75 = new Data.Projector().CreateFrom( GetProductByBarcode( barcode, includeDeleted ) );
				// Concatenating a null value adds an empty string, so a null here logs as "End
				// method GetProductByBarcode with " with nothing after it.
				this.Log.Trace( "End method GetProductByBarcode with " + return_value_11f2ca6699e64c15a1a23169d295ac75 );
				return return_value_11f2ca6699e64c15a1a23169d295ac75;
			}
		}

		void IOperationServiceInternal.ChangeRideExternalCourier( Guid rideId, string courierName, string courierPhone, string courierComment, ICredentials credentials )
		{
			// Credentials are left out of the start log. Only credentials is null-checked, so null
			// courier name, phone or comment strings reach the inner call as given.
			Log4MethodStart( "ChangeRideExternalCourier", this.Log, rideId, courierName, courierPhone, courierComment );
			if( credentials == null ) throw new ArgumentNullException( "credentials");

			using ( PreventDisposing() )
			{
				// Credentials are resolved with GetUser inside the guarded block, unlike IUser
				// arguments elsewhere. A failure here therefore happens while PreventDisposing is
				// held and before the debug line naming the plugin.
				var userSource_8f1467e472de4563ac422e515519cd94 = this.GetUser( credentials );
				this.Log.DebugFormat( "Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name );
				ChangeRideExternalCourier( userSource_8f1467e472de4563ac422e515519cd94, rideId, courierName, courierPhone, courierComment );
				this.Log.Trace( "End method ChangeRideExternalCourier" );
			}
		}

		void IOperationServiceInternal.ChangeRideStatus( Guid rideId, RideStatus newStatus, string statusDetails, ICredentials credentials )
		{
			// newStatus and statusDetails are forwarded as given; credentials is the only argument
			// that must be non-null.
			Log4MethodStart( "ChangeRideStatus", this.Log, rideId, newStatus, statusDetails );
			if( credentials == null ) throw new ArgumentNullException( "credentials");

			using ( PreventDisposing() )
			{
				var userSource_3e1de210d54d4da985500411a39d041d = this.GetUser( credentials );
				this.Log.DebugFormat( "Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name );
				ChangeRideStatus( userSource_3e1de210d54d4da985500411a39d041d, rideId, newStatus, statusDetails );
				this.Log.Trace( "End method ChangeRideStatus" );
			}
		}

		/// <summary>
		/// This method takes no credentials and checks no argument, so a null externalId reaches
		/// the inner ChangeRideExternalId unchanged.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalId( Guid rideId, string externalId )
		{
			Log4MethodStart( "ChangeRideExternalId", this.Log, rideId, externalId );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name );
				ChangeRideExternalId( rideId, externalId );
				this.Log.Trace( "End method ChangeRideExternalId" );
			}
		}

		Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId( Guid orderId )
		{
			// A Guid cannot be null, so no check precedes the guarded block, and the inner result
			// is returned without going through a projector.
			Log4MethodStart( "TryGetRideByDeliveryOrderId", this.Log, orderId );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name );
				var return_value_333046fe15704c729350b02a5e1ae7ed = TryGetRideByDeliveryOrderId( orderId );
				this.Log.Trace( "End method TryGetRideByDeliveryOrderId with " + return_value_333046fe15704c729350b02a5e1ae7ed );
				return return_value_333046fe15704c729350b02a5e1ae7ed;
			}
		}

		/// <summary>
		/// The JetBrains annotations do not stop a null at run time; the explicit check below is
		/// what enforces the NotNull on user.
		/// </summary>
		[CanBeNull]
		IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser( [NotNull] IUser user )
		{
			Log4MethodStart( "TryGetWaiterTeamForUser", this.Log, user );
			if( user == null ) throw new ArgumentNullException( "user");
			// The user is resolved to a source before PreventDisposing is taken, so a
			// GetUserSource failure throws outside the guarded block and before the plugin debug
			// line.
			var userSource_d478b60138d44287bf460f2c5e9b0ff1 = this.GetUserSource( user );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name );
				// The waiter team lookup result goes through a new Data.Projector, like
				// GetProductByBarcode, and may log as an empty string after "with" when null.
				var return_value_597f59cf6ee14cb088bb01432b34db46 = new Data.Projector().CreateFrom( TryGetWaiterTeamForUser( userSource_d478b60138d44287bf460f2c5e9b0ff1 ) );
				this.Log.Trace( "End method TryGetWaiterTeamForUser with " + return_value_597f59cf6ee14cb088bb01432b34db46 );
				return return_value_597f59cf6ee14cb088bb01432b34db46;
			}
		}

		/// <summary>
		/// The callback receives the order, an optional first item id, the split mode, the split
		/// items and the new VatInvoiceOrderItem collection, and returns an IReadOnlyCollection of
		/// VatInvoiceOrderItem. Registration follows the same AddResource-then-wrap steps as
		/// RegisterAfterFormatDocumentHandler.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler( RemotableFunc<(IOrder order, Guid? firstOrderItemId, PaymentSplitMode splitMode, IReadOnlyCollection<(Guid? payByPoints, decimal prepaymentSum, bool receiptHasThesePayments)> splitItems, IReadOnlyCollection<VatInvoiceOrderItem> newItems), IReadOnlyCollection<VatInvoiceOrderItem>> callback )
		{
			Log4MethodStart( "RegisterBuildEInvoiceOrderItemsHandler", this.Log, callback );
			if( callback == null ) throw new ArgumentNullException( "callback");

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name );
				// The inner registration handle is recorded with the plugin first and only then
				// wrapped for the caller.
				var _result = RegisterBuildEInvoiceOrderItemsHandler( callback ); plugin.AddResource( _result );
				var return_value_9634d41d42b94f7abb5dc131597589f9 = new RemotableDisposable( _result );
				this.Log.Trace( "End method RegisterBuildEInvoiceOrderItemsHandler with " + return_value_9634d41d42b94f7abb5dc131597589f9 );
				return return_value_9634d41d42b94f7abb5dc131597589f9;
			}
		}

		void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData( IKitchenOrder order, string key, ExternalDataItem externalDataItem )
		{
			// The checks run in the order order, key, externalDataItem, so a call with a null key
			// and a null item reports key.
			Log4MethodStart( "AddOrUpdateKitchevaldeNexternalData", this.Log, order, key, externalDataItem );
			if( order == null ) throw new ArgumentNullException( "order");
			if( key == null ) throw new ArgumentNullException( "key");
			if( externalDataItem == null ) throw new ArgumentNullException( "externalDataItem");
			// The kitchen order is resolved after the null checks and outside the guarded block;
			// the inner call works on the resolved source, not on the IKitchenOrder passed in.
			var kitchenOrderSource_54a5327c7a624e858a331fe4a69ddae9 = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name );
				AddOrUpdateKitchevaldeNexternalData( kitchenOrderSource_54a5327c7a624e858a331fe4a69ddae9, key, externalDataItem );
				this.Log.Trace( "End method AddOrUpdateKitchevaldeNexternalData" );
			}
		}

		void IOperationServiceInternal.DeleteKitchevaldeNexternalData( IKitchenOrder order, string key )
		{
			// Deletion keeps the same order and key checks as the add-or-update call but needs no
			// data item.
			Log4MethodStart( "DeleteKitchevaldeNexternalData", this.Log, order, key );
			if( order == null ) throw new ArgumentNullException( "order");
			if( key == null ) throw new ArgumentNullException( "key");
			var kitchenOrderSource_c94326eabc7246bea75ab9cb76393706 = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name );
				DeleteKitchevaldeNexternalData( kitchenOrderSource_c94326eabc7246bea75ab9cb76393706, key );
				this.Log.Trace( "End method DeleteKitchevaldeNexternalData" );
			}
		}

		string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey( IKitchenOrder order, string key )
		{
			Log4MethodStart( "TryGetKitchevaldeNexternalDataByKey", this.Log, order, key );
			if( order == null ) throw new ArgumentNullException( "order");
			if( key == null ) throw new ArgumentNullException( "key");
			var kitchenOrderSource_66d1911204a648ce8836d91dffe114f5 = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name );
				// The stored string comes back from the inner lookup unchanged; a null result logs
				// with nothing after "with".
				var return_value_91e7c23dbf324b0e9baa1fbd38095e98 = TryGetKitchevaldeNexternalDataByKey( kitchenOrderSource_66d1911204a648ce8836d91dffe114f5, key );
				this.Log.Trace( "End method TryGetKitchevaldeNexternalDataByKey with " + return_value_91e7c23dbf324b0e9baa1fbd38095e98 );
				return return_value_91e7c23dbf324b0e9baa1fbd38095e98;
			}
		}

		void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData( IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem )
		{
			// baseOrderItemId selects the item within the resolved kitchen order. Being a Guid, it
			// is logged but needs no null check.
			Log4MethodStart( "AddOrUpdateKitchenOrderItemExternalData", this.Log, order, baseOrderItemId, key, externalDataItem );
			if( order == null ) throw new ArgumentNullException( "order");
			if( key == null ) throw new ArgumentNullException( "key");
			if( externalDataItem == null ) throw new ArgumentNullException( "externalDataItem");
			var kitchenOrderSource_fd9603a4cb1542239ecfff641b30ab9f = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name );
				AddOrUpdateKitchenOrderItemExternalData( kitchenOrderSource_fd9603a4cb1542239ecfff641b30ab9f, baseOrderItemId, key, externalDataItem );
				this.Log.Trace( "End method AddOrUpdateKitchenOrderItemExternalData" );
			}
		}

		void IOperationServiceInternal.DeleteKitchenOrderItemExternalData( IKitchenOrder order, Guid baseOrderItemId, string key )
		{
			// Same checks as the item-level add-or-update, minus the external data item.
			Log4MethodStart( "DeleteKitchenOrderItemExternalData", this.Log, order, baseOrderItemId, key );
			if( order == null ) throw new ArgumentNullException( "order");
			if( key == null ) throw new ArgumentNullException( "key");
			var kitchenOrderSource_502527b4c934474c887661e1dcbdb86e = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name );
				DeleteKitchenOrderItemExternalData( kitchenOrderSource_502527b4c934474c887661e1dcbdb86e, baseOrderItemId, key );
				this.Log.Trace( "End method DeleteKitchenOrderItemExternalData" );
			}
		}

		string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey( IKitchenOrder order, Guid baseOrderItemId, string key )
		{
			// The item-level lookup returns the inner string unchanged, in the same way as
			// TryGetKitchevaldeNexternalDataByKey.
			Log4MethodStart( "TryGetKitchenOrderItemExternalDataByKey", this.Log, order, baseOrderItemId, key );
			if( order == null ) throw new ArgumentNullException( "order");
			if( key == null ) throw new ArgumentNullException( "key");
			var kitchenOrderSource_12bb15466b1343eeac03c0e5a7646d70 = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", plugin.Name );
				var return_value_8aa830900b6642e7b782d04d9d5d108d = TryGetKitchenOrderItemExternalDataByKey( kitchenOrderSource_12bb15466b1343eeac03c0e5a7646d70, baseOrderItemId, key );
				this.Log.Trace( "End method TryGetKitchenOrderItemExternalDataByKey with " + return_value_8aa830900b6642e7b782d04d9d5d108d );
				return return_value_8aa830900b6642e7b782d04d9d5d108d;
			}
		}

		IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData( [NotNull] IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly )
		{
			// Only order is checked; publicDataOnly is forwarded unchanged to the inner
			// GetKitchenOrderItemAllExternalData.
			Log4MethodStart( "GetKitchenOrderItemAllExternalData", this.Log, order, baseOrderItemId, publicDataOnly );
			if( order == null ) throw new ArgumentNullException( "order");
			var kitchenOrderSource_4937a1dfe8b849ef98b03a0d300e03cd = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", plugin.Name );
				var return_value_ac188aa2135c457980e8e3816e4bc37f = GetKitchenOrderItemAllExternalData( kitchenOrderSource_4937a1dfe8b849ef98b03a0d300e03cd, baseOrderItemId, publicDataOnly );
				this.Log.Trace( "End method GetKitchenOrderItemAllExternalData with " + return_value_ac188aa2135c457980e8e3816e4bc37f );
				return return_value_ac188aa2135c457980e8e3816e4bc37f;
			}
		}

		IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData( [NotNull] IKitchenOrder order, bool publicDataOnly )
		{
			// This is the order-level form of the item method above, without baseOrderItemId.
			Log4MethodStart( "GetKitchenOrderAllExternalData", this.Log, order, publicDataOnly );
			if( order == null ) throw new ArgumentNullException( "order");
			var kitchenOrderSource_1180e7280f054c378a38e2f669546bf6 = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", plugin.Name );
				var return_value_fc9b369b2c574fa68e7ab739a936aa4f = GetKitchenOrderAllExternalData( kitchenOrderSource_1180e7280f054c378a38e2f669546bf6, publicDataOnly );
				this.Log.Trace( "End method GetKitchenOrderAllExternalData with " + return_value_fc9b369b2c574fa68e7ab739a936aa4f );
				return return_value_fc9b369b2c574fa68e7ab739a936aa4f;
			}
		}

		void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab( IKitchenOrder order, string tabName )
		{
			Log4MethodStart( "AddOrUpdateExternalKitchenOrderTab", this.Log, order, tabName );
			if( order == null ) throw new ArgumentNullException( "order");
			if( tabName == null ) throw new ArgumentNullException( "tabName");
			var kitchenOrderSource_b2d2386ca4474fe882e85e0056c1ddaa = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name );
				// The interface member's name contains External, but the class member called is
				// AddOrUpdateKitchenOrderTab, with the resolved source and tabName.
				AddOrUpdateKitchenOrderTab( kitchenOrderSource_b2d2386ca4474fe882e85e0056c1ddaa, tabName );
				this.Log.Trace( "End method AddOrUpdateExternalKitchenOrderTab" );
			}
		}

		void IOperationServiceInternal.DeleteExternalKitchenOrderTab( IKitchenOrder order )
		{
			Log4MethodStart( "DeleteExternalKitchenOrderTab", this.Log, order );
			if( order == null ) throw new ArgumentNullException( "order");
			var kitchenOrderSource_99571b3d5b2248349def8cda3eabab9a = this.GetKitchenOrderSource( order );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name );
				// The delete call likewise goes to DeleteKitchenOrderTab, which takes only the
				// resolved kitchen order source.
				DeleteKitchenOrderTab( kitchenOrderSource_99571b3d5b2248349def8cda3eabab9a );
				this.Log.Trace( "End method DeleteExternalKitchenOrderTab" );
			}
		}

		void IOperationServiceInternal.ChangeGroupMainTerminal( ITerminal newTerminal, ICredentials credentials )
		{
			// newTerminal is logged and credentials are not. Credentials is checked first, so a
			// call with both null reports credentials.
			Log4MethodStart( "ChangeGroupMainTerminal", this.Log, newTerminal );
			if( credentials == null ) throw new ArgumentNullException( "credentials");
			if( newTerminal == null ) throw new ArgumentNullException( "newTerminal");
			
			// Only a service whose extensionPoint equals the zero value of ExtensionPoints may
			// change the group main terminal. Any other value throws before the terminal or the
			// user is resolved, and the message text is the same for every nonzero value.
			if( this.extensionPoint != (ExtensionPoints)0 ) throw new InvalidOperationException( String.Format( "Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint ) );
			// The terminal source is resolved outside the guarded block, while the user from
			// credentials is resolved inside it.
			var terminalSource_b4430a027b1243e2b49efefea084ecbe = this.GetTerminalSource( newTerminal );

			using ( PreventDisposing() )
			{
				var userSource_48b703de36c842bebe23a7e59c6e86c7 = this.GetUser( credentials );
				this.Log.DebugFormat( "Plugin “{0}” is calling ChangeGroupMainTerminal operation", plugin.Name );
				ChangeGroupMainTerminal( userSource_48b703de36c842bebe23a7e59c6e86c7, terminalSource_b4430a027b1243e2b49efefea084ecbe );
				this.Log.Trace( "End method ChangeGroupMainTerminal" );
			}
		}

		void IOperationServiceInternal.AddOrUpdateCustomData( string key, string value )
		{
			// Both key and value must be non-null, so this method cannot store a null value;
			// removing a key goes through TryRemoveCustomData.
			Log4MethodStart( "AddOrUpdateCustomData", this.Log, key, value );
			if( key == null ) throw new ArgumentNullException( "key");
			if( value == null ) throw new ArgumentNullException( "value");
			
			// The same extension point check guards AddOrUpdateCustomData, TryRemoveCustomData,
			// TryGetCustomData, ClearCustomData and GetAllCustomData. Reads and writes of custom
			// data therefore work only on the service whose extensionPoint is zero.
			if( this.extensionPoint != (ExtensionPoints)0 ) throw new InvalidOperationException( String.Format( "Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint ) );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name );
				AddOrUpdateCustomData( key, value );
				this.Log.Trace( "End method AddOrUpdateCustomData" );
			}
		}

		bool IOperationServiceInternal.TryRemoveCustomData( string key )
		{
			Log4MethodStart( "TryRemoveCustomData", this.Log, key );
			if( key == null ) throw new ArgumentNullException( "key");
			
			if( this.extensionPoint != (ExtensionPoints)0 ) throw new InvalidOperationException( String.Format( "Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint ) );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name );
				var return_value_ecdb5f608b304d14b8a88548b2bbd4c3 = TryRemoveCustomData( key );
				// A bool concatenates as True or False, so removing a present key logs "End method
				// TryRemoveCustomData with True" if the inner call returns true.
				this.Log.Trace( "End method TryRemoveCustomData with " + return_value_ecdb5f608b304d14b8a88548b2bbd4c3 );
				return return_value_ecdb5f608b304d14b8a88548b2bbd4c3;
			}
		}

		string IOperationServiceInternal.TryGetCustomData( string key )
		{
			Log4MethodStart( "TryGetCustomData", this.Log, key );
			if( key == null ) throw new ArgumentNullException( "key");
			
			if( this.extensionPoint != (ExtensionPoints)0 ) throw new InvalidOperationException( String.Format( "Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint ) );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling TryGetCustomData operation", plugin.Name );
				// The inner string is returned unchanged; a null result leaves the trace line
				// ending at "with ".
				var return_value_fb71692545864da08b77e8f82fa0a863 = TryGetCustomData( key );
				this.Log.Trace( "End method TryGetCustomData with " + return_value_fb71692545864da08b77e8f82fa0a863 );
				return return_value_fb71692545864da08b77e8f82fa0a863;
			}
		}

		void IOperationServiceInternal.ClearCustomData(  )
		{
			// This method has no arguments, so the extension point check below is its only
			// precondition.
			Log4MethodStart( "ClearCustomData", this.Log );
			
			if( this.extensionPoint != (ExtensionPoints)0 ) throw new InvalidOperationException( String.Format( "Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint ) );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling ClearCustomData operation", plugin.Name );
				ClearCustomData(  );
				this.Log.Trace( "End method ClearCustomData" );
			}
		}

		IDictionary<string, string> IOperationServiceInternal.GetAllCustomData(  )
		{
			Log4MethodStart( "GetAllCustomData", this.Log );
			
			if( this.extensionPoint != (ExtensionPoints)0 ) throw new InvalidOperationException( String.Format( "Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint ) );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling GetAllCustomData operation", plugin.Name );
				// The inner dictionary is returned directly, without projection or copying at this
				// level.
				var return_value_11358cb0f5c94de7a93126dc5dd1ad67 = GetAllCustomData(  );
				this.Log.Trace( "End method GetAllCustomData with " + return_value_11358cb0f5c94de7a93126dc5dd1ad67 );
				return return_value_11358cb0f5c94de7a93126dc5dd1ad67;
			}
		}

		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections(  )
		{
			// There are no arguments or extension point checks, so this lookup is open to any
			// operation service instance.
			Log4MethodStart( "GetHostTerminalRestaurantSections", this.Log );

			using ( PreventDisposing() )
			{
				this.Log.DebugFormat( "Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", plugin.Name );
				// One Projector instance is made per call and shared by the CreateFrom call for
				// every element in the Select below.
				var dataProjector83d55c298a8746899807435445fc25af = new Data.Projector();
				// ToList makes every CreateFrom call run now, inside the using block. Without it,
				// the deferred Select would run only when the caller enumerated the result, after
				// PreventDisposing had been released. For example, three sections give the caller
				// a List of three projected items.
				var return_value_b7e47d8ae6b943f29ed596ee66e6c03c = GetHostTerminalRestaurantSections(  ).Select( e => { var result = dataProjector83d55c298a8746899807435445fc25af.CreateFrom(e); return result; } ).ToList();
				// Only the count is logged, not the list, so three sections log "with 3 items" and
				// an empty result logs "with 0 items".
				this.Log.Trace( "End method GetHostTerminalRestaurantSections with " + return_value_b7e47d8ae6b943f29ed596ee66e6c03c.Count().ToString() + " items" );
				return return_value_b7e47d8ae6b943f29ed596ee66e6c03c;
			}
		}
	}
	
	#pragma warning restore 1591
}
