/*
 * Part of a partial class that explicitly implements IOperationServiceInternal, exposing
 * product-group navigation, authentication, user, order, reserve and delivery queries. Each method
 * logs a start trace, rejects null reference arguments, and resolves API objects to server-side
 * sources through helpers such as GetProductGroupSource, TryGetProductGroupSource, GetUserSource
 * and GetDiscountTypeSource. It then calls a same-named or Impl-suffixed private member, projects
 * server entities into API objects with a new Projector where needed, logs an end trace and
 * returns the result. Every method except the three product-group queries runs its work inside the
 * scope returned by PreventDisposing, and most of those also log the calling plugin's name at
 * debug level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview5.Data;
using ICredentials = IxteMex.Api.Data.Security.ICredentials;
using IUser = IxteMex.Api.Data.Security.IUser;

namespace IxteMex.Api.V9Preview5
{
	internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns the direct child products of a group, or null when TryGetProductGroupSource
		/// cannot resolve the group. An empty list means the group exists but has no products.
		/// Deleted products are dropped, and the rest are sorted by Position with Name breaking
		/// ties. For example, (Position 1, "B"), (1, "A") and (0, "C") come out as C, A, B.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
		{
			Log.Trace("Start method TryGetChildProductsByProductGroup with " + productGroup);
			if (productGroup == null) {
				throw new ArgumentNullException("productGroup");
			}
			// The null check above runs first, so a null group throws ArgumentNullException rather
			// than returning null.
			var groupSource = TryGetProductGroupSource(productGroup);
			if (groupSource == null) return null;
			// A single Projector instance converts every product in this call.
			var projector = new Projector();
			// ToList runs the whole query here, so the returned list does not re-query
			// Services.Products when it is enumerated.
			var data = Services.Products.GetChildProducts(groupSource)
					.Where(product => !product.Deleted)
					.OrderBy(product => product.Position)
					.ThenBy(product => product.Name)
					.Select(product => projector.CreateFrom(product))
					.ToList();
			Log.Trace("End method TryGetChildProductsByProductGroup with " + data);
			return data;
		}
		/// <summary>
		/// Returns the direct subgroups of a group, with the same ordering as the product query.
		/// Only groups whose Parent equals the resolved source are kept, so deeper descendants are
		/// not included. Unlike the Try variant, it uses GetProductGroupSource and never returns
		/// null on its own.
		/// </summary>
		IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
		{
			Log.Trace("Start method GetChildGroupsByProductGroup with " + productGroup);
			if (productGroup == null) {
				throw new ArgumentNullException("productGroup");
			}
			var groupSource = GetProductGroupSource(productGroup);
			var projector = new Projector();
			// Scans every non-deleted product group on the server and filters by parent, so the
			// cost grows with the total number of groups rather than with the number of children.
			var data = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
					.Where(subGroup => subGroup.Parent == groupSource)
					.OrderBy(subGroup => subGroup.Position)
					.ThenBy(subGroup => subGroup.Name)
					.Select(e => projector.CreateFrom(e))
					.ToList();
			Log.Trace("End method GetChildGroupsByProductGroup with " + data);
			return data;
		}
		/// <summary>
		/// Same query as GetChildGroupsByProductGroup, but returns null when the group cannot be
		/// resolved. This keeps an unknown group distinct from a group with no subgroups, which
		/// gives an empty list.
		/// </summary>
		IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
		{
			Log.Trace("Start method TryGetChildGroupsByProductGroup with " + productGroup);
			if (productGroup == null) {
				throw new ArgumentNullException("productGroup");
			}
			var groupSource = TryGetProductGroupSource(productGroup);
			if (groupSource == null) return null;
			var projector = new Projector();
			var data = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
					.Where(subGroup => subGroup.Parent == groupSource)
					.OrderBy(subGroup => subGroup.Position)
					.ThenBy(subGroup => subGroup.Name)
					.Select(e => projector.CreateFrom(e))
					.ToList();
			Log.Trace("End method TryGetChildGroupsByProductGroup with " + data);
			return data;
		}
		ICredentials IOperationServiceInternal.GetDefaultCredentials()
		{
			Log.Trace("Start method GetDefaultCredentials");
			// The class's own parameterless GetDefaultCredentials does the work; an explicit
			// interface implementation cannot be reached by its simple name, so this call does not
			// recurse.
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);
				var result = GetDefaultCredentials();
				Log.Trace("End method GetDefaultCredentials with " + result);
				return result;
			}
		}
		ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
		{
			Log.Trace("Start method AuthenticateByPin");
			// Only null is rejected; an empty pin string is passed on to AuthenticateByPin
			// unchanged.
			if (pin == null) {
				throw new ArgumentNullException("pin");
			}
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
				var result = AuthenticateByPin(pin);
				Log.Trace("End method AuthenticateByPin with " + result);
				return result;
			}
		}
		ICredentials IOperationServiceInternal.AuthenticateByUser(IUser user, Guid clientId)
		{
			Log.Trace(string.Format("Start method AuthenticateByUser with argument(s) user={0} clientId={1} ", user, clientId));
			if (user == null) {
				throw new ArgumentNullException("user");
			}
			// The user is resolved before the PreventDisposing scope opens, so a lookup failure
			// surfaces before the debug log line is written.
			var userSource = GetUserSource(user);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);
				var result = AuthenticateByUser(userSource, clientId);
				Log.Trace("End method AuthenticateByUser with " + result);
				return result;
			}
		}
		IUser IOperationServiceInternal.GetUser(ICredentials credentials)
		{
			Log.Trace("Start method GetUser");
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			using (PreventDisposing()) {
				// The credentials are resolved to a server user before the debug line is logged,
				// so if GetUser throws, no debug line is written for this call.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling GetUser operation", plugin.Name);
				var data = new Projector().CreateFrom(userSource);
				Log.Trace("End method GetUser with " + data);
				return data;
			}
		}
		IReadOnlyList<IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
		{
			Log.Trace(string.Format("Start method GetUsers with argument(s) fromAllDepartments={0} ", fromAllDepartments));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetUsers operation", plugin.Name);
				var projector = new Projector();
				// The users are projected into a new list, so the count logged below is the number
				// of projected users.
				var data = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetUsers with " + data.Count() + " items");
				return data;
			}
		}
		UserFullName IOperationServiceInternal.GetUserFullName(IUser user)
		{
			Log.Trace("Start method GetUserFullName with argument(s) user=" + user + " ");
			// No null check precedes this call; whatever GetUserSource does with a null user is
			// what the caller gets.
			var userSource = GetUserSource(user);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);
				var result = GetUserFullName(userSource);
				Log.Trace("End method GetUserFullName with " + result);
				return result;
			}
		}
		IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
		{
			Log.Trace(String.Format("Start method GetOrders with argument(s) includeDeleted={0} excludeDeliveryOrders={1} ", includeDeleted, excludeDeliveryOrders));
			using (PreventDisposing()) {
				var projector = new Projector();
				// Both flags are passed unchanged to the private GetOrders, which decides which
				// deleted and delivery orders are included.
				var data = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetOrders with " + data.Count() + " items");
				return data;
			}
		}
		IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
		{
			Log.Trace(String.Format("Start method GetDeliveryOrders with argument(s) includeDeleted={0} ", includeDeleted));
			using (PreventDisposing()) {
				var projector = new Projector();
				// Each projected item is cast to IDeliveryOrder, so a projection that does not
				// implement that interface would raise InvalidCastException.
				var data = GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder)projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetDeliveryOrders with " + data.Count() + " items");
				return data;
			}
		}
		IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
		{
			Log.Trace("Start method GetReserves");
			using (PreventDisposing()) {
				var projector = new Projector();
				var data = GetReserves().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetReserves with " + data.Count() + " items");
				return data;
			}
		}
		/// <summary>
		/// The private overload already returns ChangedEntities&lt;IOrder&gt;, so no Projector is
		/// used here and revisionFrom is passed through without range checks.
		/// </summary>
		ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
		{
			Log.Trace(String.Format("Start method GetChangedOrders with argument(s) revisionFrom={0} excludeDeliveryOrders={1} ", revisionFrom, excludeDeliveryOrders));
			using (PreventDisposing()) {
				var result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
				Log.Trace("End method GetChangedOrders with " + result);
				return result;
			}
		}
		/// <summary>
		/// Same pass-through pattern as GetChangedOrders, restricted to delivery orders.
		/// </summary>
		ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
		{
			Log.Trace(String.Format("Start method GetChangedDeliveryOrders with argument(s) revisionFrom={0} ", revisionFrom));
			using (PreventDisposing()) {
				var result = GetChangedDeliveryOrders(revisionFrom);
				Log.Trace("End method GetChangedDeliveryOrders with " + result);
				return result;
			}
		}
		/// <summary>
		/// Kitchen orders have no list-style query in this file; they are reached only through this
		/// revision-based change query.
		/// </summary>
		ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
		{
			Log.Trace(String.Format("Start method GetChangedKitchenOrders with argument(s) revisionFrom={0} ", revisionFrom));
			using (PreventDisposing()) {
				var result = GetChangedKitchenOrders(revisionFrom);
				Log.Trace("End method GetChangedKitchenOrders with " + result);
				return result;
			}
		}
		/// <summary>
		/// Returns reserve changes since revisionFrom, as produced by the private
		/// GetChangedReserves.
		/// </summary>
		ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
		{
			Log.Trace(String.Format("Start method GetChangedReserves with argument(s) revisionFrom={0} ", revisionFrom));
			using (PreventDisposing()) {
				var result = GetChangedReserves(revisionFrom);
				Log.Trace("End method GetChangedReserves with " + result);
				return result;
			}
		}
		/// <summary>
		/// Resolves the API discount type to its server source, then asks IsActiveForDeliveriesImpl
		/// whether it applies to deliveries.
		/// </summary>
		bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
		{
			Log.Trace(String.Format("Start method IsActiveForDeliveries with argument(s) discountType={0} ", discountType));
			if (discountType == null) {
				throw new ArgumentNullException("discountType");
			}
			// Resolution happens outside the PreventDisposing scope, as with the user lookups.
			var discountTypeSource = GetDiscountTypeSource(discountType);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);
				var result = IsActiveForDeliveriesImpl(discountTypeSource);
				Log.Trace("End method IsActiveForDeliveries with " + result);
				return result;
			}
		}
		IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
		{
			Log.Trace("Start method CalculateDeliveryTerminalWorkload");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);
				// The workload is calculated and projected inside the scope, so the returned
				// object is already an API-side IDeliveryTerminalWorkload.
				var result = new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
				Log.Trace("End method CalculateDeliveryTerminalWorkload with " + result);
				return result;
			}
		}
		IRestaurantSection IOperationServiceInternal.GetDeliverySection()
		{
			Log.Trace("Start method GetDeliverySection");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
				// GetDeliverySectionImpl supplies the server section, and the Projector converts
				// it to IRestaurantSection before it is returned.
				var result = new Projector().CreateFrom(GetDeliverySectionImpl());
				Log.Trace("End method GetDeliverySection with " + result);
				return result;
			}
		}
		bool IOperationServiceInternal.IsDeliveryActive()
		{
			Log.Trace("Start method IsDeliveryActive");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);
				// Forwards to the class's own parameterless IsDeliveryActive and returns its value
				// unchanged.
				var result = IsDeliveryActive();
				Log.Trace("End method IsDeliveryActive with " + result);
				return result;
			}
		}
		bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
		{
			// orderId is not validated, so Guid.Empty is forwarded like any other id.
			Log.Trace(String.Format("Start method IsOrderHasVatInvoice with argument(s) orderId={0} ", orderId));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
				var result = IsOrderHasVatInvoice(orderId);
				Log.Trace("End method IsOrderHasVatInvoice with " + result);
				return result;
			}
		}
		bool IOperationServiceInternal.IsDeliveryConfirmationActive()
		{
			Log.Trace("Start method IsDeliveryConfirmationActive");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);
				// Forwards to the class's own IsDeliveryConfirmationActive and logs its boolean
				// result.
				var result = IsDeliveryConfirmationActive();
				Log.Trace("End method IsDeliveryConfirmationActive with " + result);
				return result;
			}
		}
	}
}
