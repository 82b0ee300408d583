/*
 * Applies server-side DTOs (streets, customers, and delivery orders with their items, combos,
 * discounts and payments) to the plugin model through an IEditSession. Creation paths write every
 * field onto new stubs; update paths compare each server field with the existing entity and issue
 * a change call only where the two differ. Referenced entities such as cities, users, products,
 * order, payment and discount types and marketing sources are resolved by id through
 * PluginContext.Operations. The order-level WriteFieldsAndInvokeAction builds the order with
 * guests, items, combos, discounts and payments and returns an INewDeliveryOrderStub, the type
 * WriteFieldsAndInvokeActionToNewDelivery fills with delivery-specific fields. Update methods
 * report what changed, as DeliveryUpdateType flags or a boolean, so callers can tell whether
 * anything was touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Delivery.DtoWrappers;
using IxteMex.Api.Editors;
using IxteMex.Api.Exceptions;
using OrganizationDetailsInfoDto = Brarovo.Data.OrganizationDetailsInfoDto;
using AddressDto = IxteMex.Api.Data.Brd.AddressDto;
using PhoneDto = IxteMex.Api.Data.Brd.PhoneDto;
using EmailDto = IxteMex.Api.Data.Brd.EmailDto;
using Stubs = IxteMex.Api.Editors.Stubs;
using IAddress = IxteMex.Api.Data.Brd.IAddress;

namespace IxteMex.Api.Delivery
{
	/// <summary>
	/// Public methods are extension methods on server DTOs, except AddDiscount; private WriteFields
	/// helpers copy server values into fresh plugin DTOs that the edit session accepts.
	/// </summary>
	internal static class ServerDtoToActionsConverter
	{
		/// <summary>
		/// Three outcomes: an existing street that needed a change is returned, an existing street
		/// that already matches yields null, and an unknown street id yields a newly created stub.
		/// </summary>
		public static Stubs.IStreetStub WriteFieldsAndInvokeAction(this StreetDto serverStreetDto, IEditSession editSession)
		{
			if (serverStreetDto == null)
				throw new ArgumentNullException(nameof(serverStreetDto));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));

			// The server street id is used directly as the plugin id; a null result means the
			// street does not exist locally yet.
			var pluginStreetDto = PluginContext.Operations.TryGetStreetById(serverStreetDto.StreetId);
			if (pluginStreetDto != null)
			{
				bool streetModified = false;
				if (serverStreetDto.StreetName != pluginStreetDto.Name)
				{
					editSession.ChangeStreetName(serverStreetDto.StreetName, pluginStreetDto);
					streetModified = true;
				}
				// Equal values here mean the two sides disagree. Example: IsDeleted true and
				// IsActive true means the server deleted a street that is still active locally, so
				// the deleted state is applied; false and false restores an inactive street.
				if (serverStreetDto.IsDeleted == pluginStreetDto.IsActive)
				{
					editSession.DeleteOrRestoreStreet(serverStreetDto.IsDeleted, pluginStreetDto);
					streetModified = true;
				}
				return streetModified ? pluginStreetDto : null;
			}

			// CityId.Value throws InvalidOperationException when the server sends no city for a
			// street that has to be created.
			var city = PluginContext.Operations.GetCityById(serverStreetDto.CityId.Value);
			var newStreetStub = editSession.CreateStreet(serverStreetDto.StreetId, serverStreetDto.StreetName, city);
			// A street that arrives already deleted is created first and then deleted, so it
			// exists locally in the deleted state.
			if (serverStreetDto.IsDeleted)
				editSession.DeleteOrRestoreStreet(true, newStreetStub);
			return newStreetStub;
		}

		/// <summary>
		/// Every delivery field is written unconditionally, because a new stub has nothing to
		/// compare against. operationService is not null-checked; it is used only for the courier
		/// and marketing source lookups.
		/// </summary>
		public static void WriteFieldsAndInvokeActionToNewDelivery(this DeliveryOrderDto serverDeliveryOrderDto, IEditSession editSession, Stubs.INewDeliveryOrderStub newDeliveryStub, IOperationService operationService)
		{
			if (serverDeliveryOrderDto == null)
				throw new ArgumentNullException(nameof(serverDeliveryOrderDto));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));
			if (newDeliveryStub == null)
				throw new ArgumentNullException(nameof(newDeliveryStub));

			editSession.ChangeDeliveryEmail(serverDeliveryOrderDto.EmailAddress, newDeliveryStub);
			editSession.ChangeDeliveryComment(serverDeliveryOrderDto.Comment, newDeliveryStub);
			editSession.ChangeDeliveryClientName(serverDeliveryOrderDto.CustomerName, newDeliveryStub);
			// Problem is dereferenced without a null check, so a server DTO without a Problem
			// object throws NullReferenceException here.
			editSession.ChangeDeliveryProblemStatus(serverDeliveryOrderDto.Problem.HasProblem, newDeliveryStub);
			editSession.ChangeDeliveryProblemComment(serverDeliveryOrderDto.Problem.Problem, newDeliveryStub);
			// With no courier a null user is passed, while the manual-selection flag is still
			// written.
			var pluginUser = serverDeliveryOrderDto.Courier != null ? operationService.GetUserById(serverDeliveryOrderDto.Courier.Id) : null;
			editSession.ChangeDeliveryCourier(serverDeliveryOrderDto.IsCourierSelectedManually, newDeliveryStub, pluginUser);
			editSession.ChangeEstimatedOrderGuestsCount(serverDeliveryOrderDto.PersonsCount, newDeliveryStub);
			editSession.ChangeDeliverySplitBetweenPersons(serverDeliveryOrderDto.SplitBetweenPersons, newDeliveryStub);
			// The confirm time is written only for deliveries arriving with status NEW; other
			// statuses leave it as the stub has it.
			if (serverDeliveryOrderDto.DeliveryStatus == DeliveryStatusDto.NEW)
				editSession.ChangeDeliveryConfirmTime(serverDeliveryOrderDto.ConfirmTime, newDeliveryStub);

			var pluginMarketingSource = serverDeliveryOrderDto.MarketingSource != null ? operationService.GetMarketingSourceById(serverDeliveryOrderDto.MarketingSource.Id) : null;
			editSession.ChangeDeliveryMarketingSource(newDeliveryStub, pluginMarketingSource);

			var orderLocation = serverDeliveryOrderDto.Location;
			// A missing location is simply not written, rather than written as empty coordinates.
			if (orderLocation != null)
				editSession.ChangeDeliveryLocation(orderLocation.Latitude, orderLocation.Longitude, newDeliveryStub);

			// The setter takes no value, so only the authorized case makes a call.
			if (serverDeliveryOrderDto.IsCustomerAuthorizedInBraratroBiz)
				editSession.SetDeliveryCustomerAuthorizedInBraratroBiz(newDeliveryStub);

			editSession.ChangeDeliveryZone(serverDeliveryOrderDto.Zone, newDeliveryStub);

			editSession.ChangeDeliveryOrderPredictedCookingCompleteTime(serverDeliveryOrderDto.PredictedCookingCompleteTime, newDeliveryStub);
			editSession.ChangeDeliveryPredictedDeliveryTime(serverDeliveryOrderDto.PredictedDeliveryTime, newDeliveryStub);

			editSession.ChangeDeliveryLastVerifiedRestrictionsHash(serverDeliveryOrderDto.LastVerifiedDeliveryRestrictionsHash, newDeliveryStub);

			// Example: 45 minutes becomes a 45-minute TimeSpan; a null server value stays null
			// instead of becoming zero.
			var lastDefaultTerminalDeliveryDuration = serverDeliveryOrderDto.LastDefaultTerminalDeliveryDurationInMinutes != null
				? TimeSpan.FromMinutes(serverDeliveryOrderDto.LastDefaultTerminalDeliveryDurationInMinutes.Value)
				: (TimeSpan?)null;
			editSession.ChangeDeliveryExpectedDuration(lastDefaultTerminalDeliveryDuration, newDeliveryStub);

			editSession.ChangeDeliveryCustomApiData(serverDeliveryOrderDto.CustomApiData, newDeliveryStub);

			// Move ids are written when the delivery was moved away and is cancelled, or when it
			// was moved here from another delivery. All four ids are passed either way, so
			// whichever side the server left unset goes through as null.
			if ((serverDeliveryOrderDto.MovedToDeliveryId != null && serverDeliveryOrderDto.DeliveryStatus == DeliveryStatusDto.CANCELLED) 
				|| serverDeliveryOrderDto.MovedFromDeliveryId != null)
			{
				editSession.ChangeDeliveryMoveIds(
					serverDeliveryOrderDto.MovedToDeliveryId,
					serverDeliveryOrderDto.MovedToTerminalGroupId,
					serverDeliveryOrderDto.MovedFromDeliveryId,
					serverDeliveryOrderDto.MovedFromTerminalGroupId,
					newDeliveryStub);
			}
		}

		/// <summary>
		/// Compares the server DTO with the existing delivery field by field and issues a change
		/// only where they differ, OR-ing DeliveryUpdateType flags into the result. A result of
		/// None means nothing was written apart from a possible FixedRestrictions reset.
		/// orderUpdated comes from the caller and forces the printed bill to be marked stale.
		/// </summary>
		public static DeliveryUpdateType WriteFieldsAndInvokeActionToExistingDelivery(this DeliveryOrderDto serverDeliveryOrderDto,
			IDeliveryOrder existingDelivery, IEditSession editSession, bool orderUpdated)
		{
			if (serverDeliveryOrderDto == null)
				throw new ArgumentNullException(nameof(serverDeliveryOrderDto));
			if (existingDelivery == null)
				throw new ArgumentNullException(nameof(existingDelivery));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));
			// Rejects giving a source id to a delivery that had none; a delivery that already has
			// a source id passes this check whatever the server sends.
			if (existingDelivery.SourceId == null && serverDeliveryOrderDto.SourceId != null)
				throw new ConstraintViolationException("Cannot update delivery with different sourceId, id: {0}", new object[] { existingDelivery.Id });

			// The reset is logged and applied before any comparison and adds no update flag, so on
			// its own it leaves the result at None.
			if (existingDelivery.FixedRestrictions)
			{
				var logMessage = string.Format("Resetting flag FixedRestrictions to false for delivery Id = {0}, DeliveryId = {1}, Number = {2}.",
					existingDelivery.Id, existingDelivery.DeliveryId, existingDelivery.Number);
				PluginContext.Log.Info(logMessage);
				editSession.ChangeDeliveryFixedRestrictions(false, existingDelivery);
			}

			var updated = DeliveryUpdateType.None;

			// Plugin times are converted with CreateServerDateTime and compared through
			// FrontVsServerDateTimeEqual rather than ==. A null server DeliveryDate is treated as
			// default(DateTime) both when comparing and when writing.
			var existingDeliveryDate = DateTimeUtils.CreateServerDateTime(existingDelivery.ExpectedDeliverTime);
			if (!DateTimeUtils.FrontVsServerDateTimeEqual(existingDeliveryDate, serverDeliveryOrderDto.DeliveryDate ?? new DateTime()))
			{
				editSession.ChangeDeliveryExpectedDeliverTime(serverDeliveryOrderDto.DeliveryDate ?? new DateTime(), existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			// Runs only when the mapped statuses differ. UNCONFIRMED, NEW and CANCELLED are
			// accepted without any change here; ON_WAY is allowed only to bring a
			// ClosedWithProblem delivery back to undelivered and throws otherwise; DELIVERED marks
			// the delivery delivered; any other status throws ConstraintViolationException.
			if (existingDelivery.DeliveryStatus != DeliveryStatusConverter.ToApiStatus(serverDeliveryOrderDto.DeliveryStatus))
			{
				switch (serverDeliveryOrderDto.DeliveryStatus)
				{
					case DeliveryStatusDto.UNCONFIRMED:
						break;
					case DeliveryStatusDto.NEW:
						break;
					case DeliveryStatusDto.CANCELLED:
						break;
					case DeliveryStatusDto.ON_WAY:
						if (existingDelivery.DeliveryStatus != IxteMex.Api.Data.Brd.DeliveryStatus.ClosedWithProblem)
							throw new InvalidOperationException(string.Format(
								"Cannot set delivery status of type {0}, delivery id: {1}, number: {2}",
								serverDeliveryOrderDto.DeliveryStatus, existingDelivery.Id, existingDelivery.Number));
						else
						{
							editSession.SetDeliveryUndelivered(existingDelivery);
							updated |= DeliveryUpdateType.DeliveryUpdated;
						}
						break;
					case DeliveryStatusDto.DELIVERED:
						editSession.SetDeliveryDelivered(existingDelivery);
						updated |= DeliveryUpdateType.DeliveryUpdated;
						break;
					default:
						throw new ConstraintViolationException("Cannot set delivery status of type {0}, delivery id: {1}", serverDeliveryOrderDto.DeliveryStatus, existingDelivery.Id);
				}
			}

			// Changing the order type affects the order as well as the delivery, so both flags are
			// raised.
			if (existingDelivery.OrderType.Id != serverDeliveryOrderDto.OrderType.Id)
			{
				var orderType = PluginContext.Operations.GetOrderTypeById(serverDeliveryOrderDto.OrderType.Id);
				editSession.SetOrderType(orderType, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
				updated |= DeliveryUpdateType.OrderUpdated;
			}
			// Pattern used for several optional times: when the plugin has a value it is compared
			// with the server's, which may be null and then clears it; when the plugin has none,
			// only a non-null server value is written.
			if (existingDelivery.ConfirmTime != null)
			{
				if (!DateTimeUtils.FrontVsServerDateTimeEqual(DateTimeUtils.CreateServerDateTime(existingDelivery.ConfirmTime.Value), serverDeliveryOrderDto.ConfirmTime))
				{
					editSession.ChangeDeliveryConfirmTime(serverDeliveryOrderDto.ConfirmTime, existingDelivery);
					updated |= DeliveryUpdateType.DeliveryUpdated;
				}
			}
			else if (serverDeliveryOrderDto.ConfirmTime != null)
			{
				editSession.ChangeDeliveryConfirmTime(serverDeliveryOrderDto.ConfirmTime.Value, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			// Same three-way handling as the confirm time, applied to the actual delivery time.
			if (existingDelivery.ActualDeliverTime != null)
			{
				if (!DateTimeUtils.FrontVsServerDateTimeEqual(DateTimeUtils.CreateServerDateTime(existingDelivery.ActualDeliverTime.Value), serverDeliveryOrderDto.ActualTime))
				{
					editSession.ChangeDeliveryActualDeliverTime(serverDeliveryOrderDto.ActualTime, existingDelivery);
					updated |= DeliveryUpdateType.DeliveryUpdated;
				}
			}
			else if (serverDeliveryOrderDto.ActualTime != null)
			{
				editSession.ChangeDeliveryActualDeliverTime(serverDeliveryOrderDto.ActualTime.Value, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			// A missing server duration counts as zero. Example: null on the server against an
			// existing 30 minutes writes TimeSpan.Zero.
			var serverDuration = TimeSpan.FromMinutes(serverDeliveryOrderDto.DeliveryDurationInMinutes ?? 0L);
			if (existingDelivery.Duration != serverDuration)
			{
				editSession.ChangeDeliveryDuration(serverDuration, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			if (existingDelivery.Phone != serverDeliveryOrderDto.PhoneNumber)
			{
				editSession.ChangeDeliveryPhone(serverDeliveryOrderDto.PhoneNumber, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			if (existingDelivery.ClientName != serverDeliveryOrderDto.CustomerName)
			{
				editSession.ChangeDeliveryClientName(serverDeliveryOrderDto.CustomerName, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			if (existingDelivery.Email != serverDeliveryOrderDto.EmailAddress)
			{
				editSession.ChangeDeliveryEmail(serverDeliveryOrderDto.EmailAddress, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			if (existingDelivery.Comment != serverDeliveryOrderDto.Comment)
			{
				editSession.ChangeDeliveryComment(serverDeliveryOrderDto.Comment, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			// The address is replaced as a whole when any compared field differs; a null server
			// address is passed on as null.
			if (!AddressesEqual(serverDeliveryOrderDto.Address, existingDelivery.Address))
			{
				editSession.ChangeDeliveryAddress(serverDeliveryOrderDto.Address?.WriteFields(new AddressDto()), existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			// DeliveryBecameWithProblem is raised only when the problem flag turns on, not when it
			// is cleared.
			if (existingDelivery.HasProblem != serverDeliveryOrderDto.Problem.HasProblem)
			{
				editSession.ChangeDeliveryProblemStatus(serverDeliveryOrderDto.Problem.HasProblem, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
				if (serverDeliveryOrderDto.Problem.HasProblem)
					updated |= DeliveryUpdateType.DeliveryBecameWithProblem;
			}
			if (existingDelivery.ProblemComment != serverDeliveryOrderDto.Problem.Problem)
			{
				editSession.ChangeDeliveryProblemComment(serverDeliveryOrderDto.Problem.Problem, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
				// A comment change while the server still reports a problem also raises
				// DeliveryBecameWithProblem, even if the flag itself did not change.
				if (serverDeliveryOrderDto.Problem.HasProblem)
					updated |= DeliveryUpdateType.DeliveryBecameWithProblem;
			}
			// Guid.Empty stands for no operator on either side. The change runs only when the
			// server names an operator, so a server DTO without one leaves the existing operator
			// in place.
			var existingDeliveryOperatorId = existingDelivery.DeliveryOperator?.Id ?? Guid.Empty;
			var serverDeliveryOperatorId = serverDeliveryOrderDto.DeliveryOperator?.Id ?? Guid.Empty;
			if (existingDeliveryOperatorId != serverDeliveryOperatorId && serverDeliveryOrderDto.DeliveryOperator != null)
			{
				var pluginOperator = PluginContext.Operations.GetUserById(serverDeliveryOrderDto.DeliveryOperator.Id);
				editSession.ChangeDeliveryOperator(existingDelivery, pluginOperator);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			var existingCourierId = existingDelivery.Courier?.Id ?? Guid.Empty;
			var serverCourierId = serverDeliveryOrderDto.Courier?.Id ?? Guid.Empty;
			// A change of the manual-selection flag alone also rewrites the courier; a null server
			// courier passes a null user and so clears it.
			if (existingCourierId != serverCourierId || existingDelivery.IsCourierSelectedManually != serverDeliveryOrderDto.IsCourierSelectedManually)
			{
				var pluginCourier = serverDeliveryOrderDto.Courier != null ? PluginContext.Operations.GetUserById(serverDeliveryOrderDto.Courier.Id) : null;
				editSession.ChangeDeliveryCourier(serverDeliveryOrderDto.IsCourierSelectedManually, existingDelivery, pluginCourier);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			if (existingDelivery.EstimatedGuestsCount != serverDeliveryOrderDto.PersonsCount)
			{
				editSession.ChangeEstimatedOrderGuestsCount(serverDeliveryOrderDto.PersonsCount, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}
			if (existingDelivery.SplitBetweenPersons != serverDeliveryOrderDto.SplitBetweenPersons)
			{
				editSession.ChangeDeliverySplitBetweenPersons(serverDeliveryOrderDto.SplitBetweenPersons, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			// Unlike the operator, a missing server marketing source (Guid.Empty) does clear an
			// existing one by passing null.
			var existingMarketingSourceId = existingDelivery.MarketingSource?.Id ?? Guid.Empty;
			var serverMaretingSourceId = serverDeliveryOrderDto.MarketingSource?.Id ?? Guid.Empty;
			if (existingMarketingSourceId != serverMaretingSourceId)
			{
				var pluginMarketingSource = serverDeliveryOrderDto.MarketingSource != null ? PluginContext.Operations.GetMarketingSourceById(serverDeliveryOrderDto.MarketingSource.Id) : null;
				editSession.ChangeDeliveryMarketingSource(existingDelivery, pluginMarketingSource);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			var serverLocation = serverDeliveryOrderDto.Location;
			// Coordinates are cleared only when both latitude and longitude are currently set.
			if (serverLocation == null)
			{
				if (existingDelivery.Latitude != null && existingDelivery.Longitude != null)
				{
					editSession.ChangeDeliveryLocation(null, null, existingDelivery);
					updated |= DeliveryUpdateType.DeliveryUpdated;
				}
			}
			else if (existingDelivery.Latitude != serverLocation.Latitude || existingDelivery.Longitude != serverLocation.Longitude)
			{
				editSession.ChangeDeliveryLocation(serverLocation.Latitude, serverLocation.Longitude, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			// Any change to the order's contents makes a printed bill stale, so its actual flag is
			// reset.
			if (orderUpdated)
			{
				editSession.ResetIsPrintedDeliveryBillActual(existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			if (existingDelivery.IsCustomerAuthorizedInBraratroBiz != serverDeliveryOrderDto.IsCustomerAuthorizedInBraratroBiz)
			{
				editSession.SetDeliveryCustomerAuthorizedInBraratroBiz(existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			if (existingDelivery.Zone != serverDeliveryOrderDto.Zone)
			{
				editSession.ChangeDeliveryZone(serverDeliveryOrderDto.Zone, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			// Same three-way handling as the confirm time, for the predicted cooking completion
			// time.
			if (existingDelivery.PredictedCookingCompleteTime != null)
			{
				if (!DateTimeUtils.FrontVsServerDateTimeEqual(DateTimeUtils.CreateServerDateTime(existingDelivery.PredictedCookingCompleteTime.Value), serverDeliveryOrderDto.PredictedCookingCompleteTime))
				{
					editSession.ChangeDeliveryOrderPredictedCookingCompleteTime(serverDeliveryOrderDto.PredictedCookingCompleteTime, existingDelivery);
					updated |= DeliveryUpdateType.DeliveryUpdated;
				}
			}
			else if (serverDeliveryOrderDto.PredictedCookingCompleteTime != null)
			{
				editSession.ChangeDeliveryOrderPredictedCookingCompleteTime(serverDeliveryOrderDto.PredictedCookingCompleteTime.Value, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			// Same three-way handling, for the predicted delivery time.
			if (existingDelivery.PredictedDeliveryTime != null)
			{
				if (!DateTimeUtils.FrontVsServerDateTimeEqual(DateTimeUtils.CreateServerDateTime(existingDelivery.PredictedDeliveryTime.Value), serverDeliveryOrderDto.PredictedDeliveryTime))
				{
					editSession.ChangeDeliveryPredictedDeliveryTime(serverDeliveryOrderDto.PredictedDeliveryTime, existingDelivery);
					updated |= DeliveryUpdateType.DeliveryUpdated;
				}
			}
			else if (serverDeliveryOrderDto.PredictedDeliveryTime != null)
			{
				editSession.ChangeDeliveryPredictedDeliveryTime(serverDeliveryOrderDto.PredictedDeliveryTime.Value, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			if (existingDelivery.LastVerifiedDeliveryRestrictionsHash != serverDeliveryOrderDto.LastVerifiedDeliveryRestrictionsHash)
			{
				editSession.ChangeDeliveryLastVerifiedRestrictionsHash(serverDeliveryOrderDto.LastVerifiedDeliveryRestrictionsHash, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			// Compares whole minutes: TotalMinutes is truncated by the long cast, so an existing
			// 45.5 minutes equals a server value of 45. A null server value never equals a long,
			// so it clears the existing duration.
			if (existingDelivery.ExpectedDuration != null)
			{
				if ((long)existingDelivery.ExpectedDuration?.TotalMinutes != serverDeliveryOrderDto.LastDefaultTerminalDeliveryDurationInMinutes)
				{
					var expectedDuration = serverDeliveryOrderDto.LastDefaultTerminalDeliveryDurationInMinutes != null
						? TimeSpan.FromMinutes(serverDeliveryOrderDto.LastDefaultTerminalDeliveryDurationInMinutes.Value)
					:(TimeSpan?)null;
					editSession.ChangeDeliveryExpectedDuration(expectedDuration, existingDelivery);
					updated |= DeliveryUpdateType.DeliveryUpdated;
				}
			}
			else if (serverDeliveryOrderDto.LastDefaultTerminalDeliveryDurationInMinutes != null)
			{
				var expectedDuration = serverDeliveryOrderDto.LastDefaultTerminalDeliveryDurationInMinutes != null
					? TimeSpan.FromMinutes(serverDeliveryOrderDto.LastDefaultTerminalDeliveryDurationInMinutes.Value)
					: (TimeSpan?)null;
				editSession.ChangeDeliveryExpectedDuration(expectedDuration, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			if (existingDelivery.CustomApiData != serverDeliveryOrderDto.CustomApiData)
			{
				editSession.ChangeDeliveryCustomApiData(serverDeliveryOrderDto.CustomApiData, existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			// Moved-to ids are applied only to cancelled deliveries whose target differs; the
			// moved-from pair is passed as null.
			if (serverDeliveryOrderDto.MovedToDeliveryId != null && serverDeliveryOrderDto.DeliveryStatus == DeliveryStatusDto.CANCELLED
				&& existingDelivery.MovedToDeliveryId != serverDeliveryOrderDto.MovedToDeliveryId)
			{
				editSession.ChangeDeliveryMoveIds(
					serverDeliveryOrderDto.MovedToDeliveryId,
					serverDeliveryOrderDto.MovedToTerminalGroupId,
					null, null,
					existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			// Moved-from ids are applied whenever the server reports a different source delivery;
			// the moved-to pair is passed as null.
			if (serverDeliveryOrderDto.MovedFromDeliveryId != null
				&& existingDelivery.MovedFromDeliveryId != serverDeliveryOrderDto.MovedFromDeliveryId)
			{
				editSession.ChangeDeliveryMoveIds(
					null,
					null,
					serverDeliveryOrderDto.MovedFromDeliveryId,
					serverDeliveryOrderDto.MovedFromTerminalGroupId,
					existingDelivery);
				updated |= DeliveryUpdateType.DeliveryUpdated;
			}

			return updated;
		}

		/// <summary>
		/// Both null counts as equal and exactly one null as unequal. The server Street is
		/// dereferenced without a null check, and a plugin address without a street compares as
		/// Guid.Empty. Used both for delivery addresses and, element by element, for client address
		/// lists.
		/// </summary>
		private static bool AddressesEqual(IAddressDto serverAddress, IAddress pluginAddress)
		{
			if (serverAddress == null && pluginAddress == null)
				return true;

			if (serverAddress == null || pluginAddress == null)
				return false;
			if (serverAddress.RegionId != pluginAddress.Region?.Id)
				return false;
			if (serverAddress.Street.StreetId != (pluginAddress.Street?.Id ?? Guid.Empty))
				return false;
			if (serverAddress.Line1 != pluginAddress.Line1)
				return false;
			if (serverAddress.Line2 != pluginAddress.Line2)
				return false;
			if (serverAddress.House != pluginAddress.House)
				return false;
			if (serverAddress.Building != pluginAddress.Building)
				return false;
			if (serverAddress.Flat != pluginAddress.Flat)
				return false;
			if (serverAddress.Entrance != pluginAddress.Entrance)
				return false;
			if (serverAddress.Floor != pluginAddress.Floor)
				return false;
			if (serverAddress.Doorphone != pluginAddress.Doorphone)
				return false;
			if (serverAddress.Index != pluginAddress.Index)
				return false;
			if (serverAddress.ExternalCartographyId != pluginAddress.ExternalCartographyId)
				return false;
			if (serverAddress.AdditionalInfo != pluginAddress.AdditionalInfo)
				return false;

			return true;
		}

		/// <summary>
		/// Only the number and the main flag take part in the comparison.
		/// </summary>
		private static bool PhonesEqual(CustomerPhoneDto customerPhoneDto, IPhone pluginPhone)
		{
			return customerPhoneDto.PhoneNumber == pluginPhone.Value
				&& customerPhoneDto.IsMain == pluginPhone.IsMain;
		}

		/// <summary>
		/// Only the address value and the main flag are compared; the email comment that
		/// WriteFields copies is not.
		/// </summary>
		private static bool EmailsEqual(CustomerEmailDto customerEmailDto, IEmail pluginEmail)
		{
			return customerEmailDto.Email == pluginEmail.Value
				&& customerEmailDto.IsMain == pluginEmail.IsMain;
		}
		
		/// <summary>
		/// Picks one of two creation calls, then writes every remaining field unconditionally onto
		/// the new stub.
		/// </summary>
		public static Stubs.INewClientStub CreateClientAndWriteFields(this CustomerDto serverCustomerDto, IEditSession editSession)
		{
			if (serverCustomerDto == null)
				throw new ArgumentNullException(nameof(serverCustomerDto));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));

			var customerName = serverCustomerDto.CustomerName;
			var customerSurname = serverCustomerDto.CustomerSurname;
			var customerNick = serverCustomerDto.CustomerNick;
			var cardNumber = serverCustomerDto.CustomerCardNumber;
			var comment = serverCustomerDto.CustomerComment;
			// A missing BraratroBiz info gives Guid.Empty, and a missing blacklist info means not
			// blacklisted with a null reason.
			var braratroBizId = serverCustomerDto.BraratroBizInfo?.BraratroNetId ?? Guid.Empty;
			var inBlackList = serverCustomerDto.BlackListInfo != null && serverCustomerDto.BlackListInfo.InBlackList;
			var blackListReason = serverCustomerDto.BlackListInfo?.BlackListReason;

			var addresses = serverCustomerDto.Addresses.Select(a => a.WriteFields(new AddressDto())).ToList();
			// Example: addresses [a, b(main), c] give index 1; three addresses with none marked
			// main give 0; an empty list gives null.
			var mainAddressIndex = serverCustomerDto.Addresses.IndexOf(a => a.IsMain) == -1
				? (serverCustomerDto.Addresses.Any() ? 0 : (int?)null)
				: serverCustomerDto.Addresses.IndexOf(a => a.IsMain);

			var phones = serverCustomerDto.Phones.Select(p => p.WriteFields(new PhoneDto())).ToList();
			var emails = serverCustomerDto.Emails.Select(e => e.WriteFields(new EmailDto())).ToList();
			// The organization-details creation call is used only when counteragent info exists
			// and there are no phones; otherwise the plain call takes the phones and any
			// counteragent info is applied further down.
			var createdWithOrganizationDetails = serverCustomerDto.CounteragentInfo != null && phones.IsEmpty();
			var clientStub = createdWithOrganizationDetails
				? editSession.CreateClientWithOrganizationDetails(
					serverCustomerDto.CustomerId,
					customerName,
					serverCustomerDto.CounteragentInfo.Name,
					serverCustomerDto.CounteragentInfo.Code,
					serverCustomerDto.CounteragentInfo.AccountingReasonCode, 
					serverCustomerDto.CounteragentInfo.Address,
					serverCustomerDto.CounteragentInfo.RecipientCode,
					serverCustomerDto.CounteragentInfo.PublicAuthorityInfo?.ProjectCode,
					serverCustomerDto.CounteragentInfo.PublicAuthorityInfo?.TenderCode,
					serverCustomerDto.CounteragentInfo.FullAddress?.PostCode,
					serverCustomerDto.CounteragentInfo.FullAddress?.Country,
					serverCustomerDto.CounteragentInfo.FullAddress?.Region,
					serverCustomerDto.CounteragentInfo.FullAddress?.City,
					serverCustomerDto.CounteragentInfo.FullAddress?.Street,
					serverCustomerDto.CounteragentInfo.FullAddress?.House,
					serverCustomerDto.CounteragentInfo.FinanciallyResponsiblePerson,
					serverCustomerDto.DateCreated)
				: editSession.CreateClient(serverCustomerDto.CustomerId, customerName, phones, null, serverCustomerDto.DateCreated);

			editSession.ChangeClientSurname(customerSurname, clientStub);
			editSession.ChangeClientNick(customerNick, clientStub);
			editSession.ChangeClientCardNumber(cardNumber, clientStub);
			editSession.ChangeClientComment(comment, clientStub);
			editSession.ChangeClientBraratroBizId(braratroBizId, clientStub);
			editSession.ChangeClientBlacklistInfo(inBlackList, blackListReason, clientStub);
			editSession.ChangeClientAddresses(addresses, mainAddressIndex, clientStub);
			editSession.ChangeClientEmails(emails, clientStub);
			editSession.ChangeClientBirthDate(serverCustomerDto.Birthdate, clientStub);
			// The nullable dates and notification flags are written only when present, leaving the
			// stub's own value otherwise.
			if (serverCustomerDto.LastOrderDate.HasValue)
				editSession.ChangeClientLastOrderDate(serverCustomerDto.LastOrderDate.Value, clientStub);
			if (serverCustomerDto.ReceivesOrderStatusNotifications.HasValue)
				editSession.ChangeClientReceivesOrderStatusNotifications(serverCustomerDto.ReceivesOrderStatusNotifications.Value, clientStub);
			if (serverCustomerDto.ReceivesLoyaltySystemNotifications.HasValue)
				editSession.ChangeClientReceivesLoyaltySystemNotifications(serverCustomerDto.ReceivesLoyaltySystemNotifications.Value, clientStub);
			if (serverCustomerDto.ReceivesPromotionalNotifications.HasValue)
				editSession.ChangeClientReceivesPromotionalNotifications(serverCustomerDto.ReceivesPromotionalNotifications.Value, clientStub);
			editSession.ChangeClientGender(serverCustomerDto.Gender.ToApiGender(), clientStub);
			// The linked counteragent is resolved as a user; without one, null is passed.
			var pluginLinkedCounteragent = serverCustomerDto.LinkedCounteragent != null ? PluginContext.Operations.GetUserById(serverCustomerDto.LinkedCounteragent.Id) : null;
			editSession.ChangeClientLinkedCounteragent(clientStub, pluginLinkedCounteragent);

			if (serverCustomerDto.MarketingSource != null)
			{
				var pluginMarketingSource = PluginContext.Operations.GetMarketingSourceById(serverCustomerDto.MarketingSource.Id);
				editSession.ChangeClientMarketingSource(pluginMarketingSource, clientStub);
			}

			var counteragentInfo = serverCustomerDto.CounteragentInfo;
			// Covers clients that have counteragent info but were created with the plain call
			// because they had phones.
			if (!createdWithOrganizationDetails && counteragentInfo != null)
			{
				editSession.ChangeClientOrganizationDetailsInfo(
					counteragentInfo.Name,
					counteragentInfo.Code,
					counteragentInfo.AccountingReasonCode,
					counteragentInfo.Address,
					counteragentInfo.RecipientCode,
					counteragentInfo.PublicAuthorityInfo?.ProjectCode,
					counteragentInfo.PublicAuthorityInfo?.TenderCode,
					counteragentInfo.FullAddress?.PostCode,
					counteragentInfo.FullAddress?.Country,
					counteragentInfo.FullAddress?.Region,
					counteragentInfo.FullAddress?.City,
					counteragentInfo.FullAddress?.Street,
					counteragentInfo.FullAddress?.House,
					counteragentInfo.FinanciallyResponsiblePerson,
					clientStub);
			}

			return clientStub;
		}

		/// <summary>
		/// Updates an existing client in place and returns a pair of whether anything was flagged
		/// as updated and the same client as a stub.
		/// </summary>
		public static Pair<bool, Stubs.IClientStub> WriteFieldsToExistingClient(this CustomerDto serverCustomerDto, IClient client, IEditSession editSession)
		{
			if (serverCustomerDto == null)
				throw new ArgumentNullException(nameof(serverCustomerDto));
			if (client == null)
				throw new ArgumentNullException(nameof(client));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));

			var customerName = serverCustomerDto.CustomerName;
			var customerSurname = serverCustomerDto.CustomerSurname;
			var customerNick = serverCustomerDto.CustomerNick;
			var cardNumber = serverCustomerDto.CustomerCardNumber;
			var comment = serverCustomerDto.CustomerComment;
			var addresses = serverCustomerDto.Addresses;
			var gender = serverCustomerDto.Gender.ToApiGender();
			var braratroBizId = serverCustomerDto.BraratroBizInfo?.BraratroNetId ?? Guid.Empty;
			var inBlackList = serverCustomerDto.BlackListInfo != null && serverCustomerDto.BlackListInfo.InBlackList;
			var blackListReason = serverCustomerDto.BlackListInfo?.BlackListReason;
			// Same main-index rule as for new clients: the flagged address, else 0 for a non-empty
			// list, else null.
			var mainAddressIndex = serverCustomerDto.Addresses.IndexOf(a => a.IsMain) == -1
				? (serverCustomerDto.Addresses.Any() ? 0 : (int?)null)
				: serverCustomerDto.Addresses.IndexOf(a => a.IsMain);
			var phones = serverCustomerDto.Phones;
			var emails = serverCustomerDto.Emails;
			var updated = false;

			if (customerName != client.Name)
			{
				editSession.ChangeClientName(customerName, client);
				updated = true;
			}
			if (customerSurname != client.Surname)
			{
				editSession.ChangeClientSurname(customerSurname, client);
				updated = true;
			}
			if (customerNick != client.Nick)
			{
				editSession.ChangeClientNick(customerNick, client);
				updated = true;
			}
			if (cardNumber != client.CardNumber)
			{
				editSession.ChangeClientCardNumber(cardNumber, client);
				updated = true;
			}
			if (comment != client.Comment)
			{
				editSession.ChangeClientComment(comment, client);
				updated = true;
			}
			if (braratroBizId != client.BraratroBizId)
			{
				editSession.ChangeClientBraratroBizId(braratroBizId, client);
				updated = true;
			}
			if (inBlackList != client.InBlacklist || blackListReason != client.BlacklistReason)
			{
				editSession.ChangeClientBlacklistInfo(inBlackList, blackListReason, client);
				updated = true;
			}
			if (gender != client.Gender)
			{
				editSession.ChangeClientGender(gender, client);
				updated = true;
			}
			if (serverCustomerDto.Birthdate != client.BirthDate)
			{
				editSession.ChangeClientBirthDate(serverCustomerDto.Birthdate, client);
				updated = true;
			}
			// A null server value here means no data: LastOrderDate and the notification flags
			// leave the client's value untouched instead of clearing it.
			if (serverCustomerDto.LastOrderDate!=null && serverCustomerDto.LastOrderDate!=client.LastOrderDate)
			{
				editSession.ChangeClientLastOrderDate((DateTime)serverCustomerDto.LastOrderDate, client);
				updated = true;
			}
			if (serverCustomerDto.ReceivesOrderStatusNotifications.HasValue && serverCustomerDto.ReceivesOrderStatusNotifications != client.ReceivesOrderStatusNotifications)
			{
				editSession.ChangeClientReceivesOrderStatusNotifications((bool)serverCustomerDto.ReceivesOrderStatusNotifications, client);
				updated = true;
			}
			if (serverCustomerDto.ReceivesLoyaltySystemNotifications.HasValue && serverCustomerDto.ReceivesLoyaltySystemNotifications != client.ReceivesLoyaltySystemNotifications)
			{
				editSession.ChangeClientReceivesLoyaltySystemNotifications((bool)serverCustomerDto.ReceivesLoyaltySystemNotifications, client);
				updated = true;
			}
			if (serverCustomerDto.ReceivesPromotionalNotifications.HasValue && serverCustomerDto.ReceivesPromotionalNotifications != client.ReceivesPromotionalNotifications)
			{
				editSession.ChangeClientReceivesPromotionalNotifications((bool)serverCustomerDto.ReceivesPromotionalNotifications, client);
				updated = true;
			}

			// Lists are compared by position, so the same two addresses in swapped order count as
			// changed and the whole list is rewritten together with the main index. When the lists
			// match, only a differing non-null main index is written.
			if (addresses.Count != client.Addresses.Count || Enumerable.Range(0, addresses.Count).Any(i => !AddressesEqual(addresses[i], client.Addresses[i])))
			{
				var pluginAddresses = addresses.Select(a => a.WriteFields(new AddressDto())).ToList();
				editSession.ChangeClientAddresses(pluginAddresses, mainAddressIndex, client);
				updated = true;
			}
			else if (mainAddressIndex != client.MainAddressIndex && mainAddressIndex != null)
			{
				editSession.ChangeClientMainAddressIndex((int)mainAddressIndex, client);
				updated = true;
			}

			// Phones follow the same positional comparison and are replaced as a whole on any
			// mismatch.
			if (phones.Count != client.Phones.Count || Enumerable.Range(0, phones.Count).Any(i => !PhonesEqual(phones[i], client.Phones[i])))
			{
				var pluginPhones = phones.Select(p => p.WriteFields(new PhoneDto())).ToList();
				editSession.ChangeClientPhones(pluginPhones, client);
				updated = true;
			}

			// Emails are compared and replaced the same way as phones.
			if (emails.Count != client.Emails.Count || Enumerable.Range(0, emails.Count).Any(i => !EmailsEqual(emails[i], client.Emails[i])))
			{
				var pluginEmails = emails.Select(e => e.WriteFields(new EmailDto())).ToList();
				editSession.ChangeClientEmails(pluginEmails, client);
				updated = true;
			}

			var counteragentInfo = serverCustomerDto.CounteragentInfo;
			// A present server counteragent is rewritten when any compared field differs; the
			// public authority codes and the financially responsible person are passed on but not
			// compared. With no server counteragent, the details are cleared by passing nulls when
			// the client still has any of the checked fields set.
			if (counteragentInfo != null)
			{
				if (counteragentInfo.Name != client.Counteragent?.Name ||
					counteragentInfo.Code != client.Counteragent?.Code ||
					counteragentInfo.AccountingReasonCode != client.Counteragent?.AccountingReasonCode ||
					counteragentInfo.Address != client.Counteragent?.Address ||
					counteragentInfo.RecipientCode != client.Counteragent?.RecipientCode ||
					counteragentInfo.FullAddress?.PostCode != client.Counteragent?.FullAddressPostCode ||
					counteragentInfo.FullAddress?.Country != client.Counteragent?.FullAddressCountry ||
					counteragentInfo.FullAddress?.Region != client.Counteragent?.FullAddressRegion ||
					counteragentInfo.FullAddress?.City != client.Counteragent?.FullAddressCity ||
					counteragentInfo.FullAddress?.Street != client.Counteragent?.FullAddressStreet ||
					counteragentInfo.FullAddress?.House != client.Counteragent?.FullAddressHouse)
				{
					editSession.ChangeClientOrganizationDetailsInfo(
						counteragentInfo.Name,
						counteragentInfo.Code,
						counteragentInfo.AccountingReasonCode,
						counteragentInfo.Address,
						counteragentInfo.RecipientCode,
						counteragentInfo.PublicAuthorityInfo?.ProjectCode,
						counteragentInfo.PublicAuthorityInfo?.TenderCode,
						counteragentInfo.FullAddress?.PostCode,
						counteragentInfo.FullAddress?.Country,
						counteragentInfo.FullAddress?.Region,
						counteragentInfo.FullAddress?.City,
						counteragentInfo.FullAddress?.Street,
						counteragentInfo.FullAddress?.House,
						counteragentInfo.FinanciallyResponsiblePerson,
						client);
				}
			}
			else if (client.Counteragent?.Name != null ||
				client.Counteragent?.Code != null ||
				client.Counteragent?.Code != null ||
				client.Counteragent?.AccountingReasonCode != null ||
				client.Counteragent?.Address != null ||
				client.Counteragent?.RecipientCode != null ||
				client.Counteragent?.FullAddressPostCode != null ||
				client.Counteragent?.FullAddressCountry != null ||
				client.Counteragent?.FullAddressRegion != null ||
				client.Counteragent?.FullAddressCity != null ||
				client.Counteragent?.FullAddressStreet != null ||
				client.Counteragent?.FullAddressHouse != null)
			{
				editSession.ChangeClientOrganizationDetailsInfo(null, null, null, null, null, null, null, null, null, null, null, null, null, null, client);
			}

			// Guid.Empty stands for no linked counteragent on either side, so a missing server
			// value clears an existing link.
			var existingLinkedCounteragent = client.LinkedCounteragent?.Id ?? Guid.Empty;
			var serverLinkedCounteragent = serverCustomerDto.LinkedCounteragent?.Id ?? Guid.Empty;
			if (existingLinkedCounteragent != serverLinkedCounteragent)
			{
				var pluginLinkedCounteragent = serverCustomerDto.LinkedCounteragent != null ? PluginContext.Operations.GetUserById(serverCustomerDto.LinkedCounteragent.Id) : null;
				editSession.ChangeClientLinkedCounteragent(client, pluginLinkedCounteragent);
				updated = true;
			}

			// Compared as nullable ids; a null server id passes null to the edit session.
			var serverMarketingSourceId = serverCustomerDto.MarketingSource?.Id;
			if (serverMarketingSourceId != client.MarketingSource?.Id)
			{
				var pluginMarketingSource = serverMarketingSourceId != null ? PluginContext.Operations.GetMarketingSourceById((Guid)serverMarketingSourceId) : null;
				editSession.ChangeClientMarketingSource(pluginMarketingSource, client);
			}

			return new Pair<bool, Stubs.IClientStub>(updated, client);
		}

		/// <summary>Создаёт доставку по данным сервера.</summary>
		/// <param name="serverDeliveryOrderDto">Объект доставки с актуальными данными.</param>
		/// <param name="clientStub">Стаб заказчика.</param>
		/// <param name="deliveryOperator">Оператор приёма заказа.</param>
		/// <param name="editSession">Сессия изменения сущностей.</param>
		public static Stubs.INewDeliveryOrderStub WriteFieldsAndInvokeAction(this DeliveryOrderDto serverDeliveryOrderDto,
			Stubs.IClientStub clientStub, IUser deliveryOperator, IEditSession editSession)
		{
			// clientStub and deliveryOperator are passed on to CreateDeliveryOrder without null
			// checks.
			if (serverDeliveryOrderDto == null)
				throw new ArgumentNullException(nameof(serverDeliveryOrderDto));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));

			// DeliveryNumber is text: null or empty gives no number, otherwise int.Parse, which
			// throws FormatException on input such as "12a".
			var deliveryNumber = serverDeliveryOrderDto.DeliveryNumber.IsNullOrEmpty()
				? (int?)null
				: int.Parse(serverDeliveryOrderDto.DeliveryNumber);
			var address = serverDeliveryOrderDto.Address?.WriteFields(new AddressDto());
			var orderType = PluginContext.Operations.GetOrderTypeById(serverDeliveryOrderDto.OrderType.Id);
			// OrderId and DeliveryId must be present; .Value throws InvalidOperationException when
			// either is null.
			var orderId = serverDeliveryOrderDto.OrderId.Value;
			var deliveryId = serverDeliveryOrderDto.DeliveryId.Value;

			// A missing created time or delivery date becomes default(DateTime), and a missing
			// duration becomes zero minutes.
			var order = editSession.CreateDeliveryOrder(
					orderId,
					deliveryId,
					deliveryNumber,
					serverDeliveryOrderDto.CreatedTime ?? new DateTime(),
					serverDeliveryOrderDto.PhoneNumber,
					address,
					serverDeliveryOrderDto.DeliveryDate ?? new DateTime(),
					orderType,
					clientStub,
					deliveryOperator,
					TimeSpan.FromMinutes(serverDeliveryOrderDto.DeliveryDurationInMinutes ?? 0),
					null,
					false,
					false,
					null);

			if (!string.IsNullOrWhiteSpace(serverDeliveryOrderDto.SourceKey))
				editSession.ChangeOrderOriginName(serverDeliveryOrderDto.SourceKey, order);

			// Prices are fixed as of the delivery date, with the same default(DateTime) fallback.
			editSession.ChangeOrderPricingTime(serverDeliveryOrderDto.DeliveryDate ?? new DateTime(), order);

			// The server carries at most one coupon string, wrapped here as a one-element list.
			if (!string.IsNullOrWhiteSpace(serverDeliveryOrderDto.BraratroCard5Coupon))
				editSession.ChangeOrderBraratroCard5Coupons(serverDeliveryOrderDto.BraratroCard5Coupon.AsSequence().ToList(), order);
			editSession.ChangeOrderAppliedBraratroCard5ManualConditions(serverDeliveryOrderDto.AppliedManualConditions, order);

			// Guests are keyed by server guest id, so duplicate ids make ToDictionary throw
			// ArgumentException. Items and combos below look their guest up here, so a GuestId
			// missing from this map throws KeyNotFoundException.
			var itemGuestStubs = serverDeliveryOrderDto.DeliveryGuestItems
				.ToDictionary(guestDto => guestDto.Id,
					guestDto => editSession.AddOrderGuest(guestDto.Id, guestDto.Name, order));

			var itemsStub = new Dictionary<Guid, Stubs.IOrderCookingItemStub>();

			// Items are added in Rank order, and itemsStub maps each server item id to its created
			// stub so the combo step can find it.
			foreach (var item in ServerDtoToWrappersConverter.ConvertOrderItems(serverDeliveryOrderDto.DeliveryOrderItems).OrderBy(w => w.Rank))
			{
				var guestStub = itemGuestStubs[item.GuestId];
				var itemPair = item.WriteFieldsAndInvokeAction(order, guestStub, editSession);
				itemsStub[itemPair.First] = itemPair.Second;
			}
			foreach (var combo in serverDeliveryOrderDto.DeliveryComboItems)
			{
				// For each combo, takes its items that are either standalone or the main piece of
				// an aggregation and keys them by combo group. The value is the aggregation id
				// when set, else the item id, and must be a key of itemsStub. A null ComboGroupId
				// throws, and two such items in one combo group give a duplicate key.
				var idNameMapping =
					serverDeliveryOrderDto.DeliveryOrderItems
						.Where(i => i.ComboId == combo.Id && (i.OrderItemsAggregationId == null || i.MainPiece))
						.ToDictionary(i => new ComboGroupIdAndName(i.ComboGroupId.Value, string.Empty), i => i.OrderItemsAggregationId ?? i.Id);
				//Замена идентификатора позиции с сервера на созданный стаб позиции
				var items = idNameMapping.ToDictionary(p => p.Key, p => itemsStub[p.Value]);
				// Price, SourceId and ComboGroupId must be set; a missing ProgramId becomes Guid.Empty. The
				// combo's guest must occur exactly once.
				editSession.AddOrderCombo(combo.Id, combo.Name, combo.Amount, combo.Price.Value, combo.SourceId.Value, combo.ProgramId ?? default(Guid), items, order, itemGuestStubs.Single(g => g.Key == combo.GuestId).Value, null);
			}

			// Discounts are added after all items and combos, and each goes through AddDiscount,
			// which may skip it.
			serverDeliveryOrderDto.Discounts.ForEach(d => AddDiscount(editSession, d, order));

			// New orders refuse prepaid items. Each remaining item is routed by kind: externally
			// fiscalized first, then external, otherwise preliminary, so an item marked both
			// fiscalized and external takes the fiscalized path.
			foreach (var paymentItem in serverDeliveryOrderDto.PaymentItems)
			{
				if (paymentItem.IsPrepay)
					throw new ConstraintViolationException("Cannot process new order with prepays.");

				var paymentType = PluginContext.Operations.GetPaymentTypeById(paymentItem.PaymentType.Id);

				if (paymentItem.IsFiscalizedExternally)
				{
					editSession.AddExternalFiscalizedPaymentItem(paymentItem.Id, paymentItem.Sum,
						paymentItem.RetrieveUntypedAdditionalData(), paymentType, order, null, null);
				}
				else if (paymentItem.IsExternal)
				{
					// Only external items carry organization details, converted from the server
					// DTO.
					var organizationDetailsInfo = Convert(paymentItem?.OrganizationDetailsInfo);
					editSession.AddExternalPaymentItem(paymentItem.Id, paymentItem.Sum, paymentItem.IsProcessedExternally,
								   paymentItem.RetrieveUntypedAdditionalData(), organizationDetailsInfo,
								   paymentType, order, null, null);
				}
				else
				{
					editSession.AddPreliminaryPaymentItem(paymentItem.Id, paymentItem.Sum,
								   paymentItem.RetrieveUntypedAdditionalData(), paymentType, order, null);
				}
			}
			return order;
		}

		/// <summary>
		/// Keeps the customer id, name, code, accounting reason code and address; the other six
		/// constructor arguments are null.
		/// </summary>
		private static OrganizationDetailsInfo Convert(OrganizationDetailsInfoDto dto)
		{
			if (dto == null)
				return null;

			return new OrganizationDetailsInfo(dto.CustomerId, dto.Name, dto.Code, dto.AccountingReasonCode, dto.Address, null, null, null, null, null, null);
		}

		/// <summary>
		/// Возвращает <langword>true</langword>, если скидка применена, и <langword>false</langword>, если пропущена.
		/// Пропуск возможен для некоторых системных скидок. Скидки, которые не поддерживаются API, вызывают исключения.
		/// </summary>
		public static bool AddDiscount(IEditSession editSession, DeliveryDiscountDto discountDto, Stubs.IOrderStub order)
		{
			// A null discount DTO is skipped and reported as not applied rather than rejected.
			if (discountDto == null)
				return false;

			var discountCardTypeId = discountDto.DiscountCardType.Id;

			// Проверка системных ДК для округлений. Делается тут, чтобы не звать PluginContext.Operations.GetDiscountTypeById(), который вернёт null.

			if (discountCardTypeId == PredefinedGuids.DISCOUNT_TYPE_ROUNDING_DOWN_GUID.Id
				|| discountCardTypeId == PredefinedGuids.DISCOUNT_TYPE_ROUNDING_PRICE_PER_UNIT_GUID.Id)
			{
				return false;
			}

			var discountCardType = PluginContext.Operations.GetDiscountTypeById(discountCardTypeId);

			// Purely automatic discount types, which can be applied neither manually nor by card
			// number, are skipped.
			if (discountCardType.IsAutomatic && !discountCardType.CanApplyManually && !discountCardType.CanApplyByCardNumber)
				return false;

			// Flexible-sum discounts need a sum. Its sign is dropped and written back into the
			// DTO, e.g. -150 becomes 150, and it is then applied either through a discount card or
			// by discount type.
			if (discountCardType.DiscountByFlexibleSum)
			{
				if (discountDto.DiscountOrIncreaseSum == null)
					throw new InvalidOperationException($"Invalid discount item: flexible discount without sum. " +
						$"discountItemId='{discountDto.Id}', discountCardType='{discountCardType.Id}'.");

				discountDto.DiscountOrIncreaseSum = Math.Abs(discountDto.DiscountOrIncreaseSum.Value);

				if (discountDto.DiscountCardId != null)
				{
					var discountCard = PluginContext.Operations.GetDiscountCardById(discountDto.DiscountCardId.Value);
					editSession.AddFlexibleSumDiscountByCardNumber(discountDto.CardNumber, discountDto.DiscountOrIncreaseSum.Value, order, discountCard);
				}
				else
				{
					editSession.AddFlexibleSumDiscount(discountDto.DiscountOrIncreaseSum.Value, discountCardType, order);
				}
			}
			else if (discountDto.DiscountCardId != null)
			{
				var discountCard = PluginContext.Operations.GetDiscountCardById(discountDto.DiscountCardId.Value);
				editSession.AddDiscountByCardNumber(discountDto.CardNumber, order, discountCard);
			}
			else
			{
				editSession.AddDiscount(discountCardType, order);
			}

			return true;
		}

		/// <summary>
		/// Dispatches on the runtime type: each listed subclass goes to its typed overload, cash
		/// returns null directly, and any other type throws ArgumentOutOfRangeException. The checks
		/// run in order, so the first matching type wins.
		/// </summary>
		public static IPaymentItemAdditionalData RetrieveUntypedAdditionalData(this DeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			if (serverPaymentItemDto is WeldelixDeliveryPaymentItemDto weldelixServerPaymentItemDto)
				return RetrieveAdditionalData(weldelixServerPaymentItemDto);
			if (serverPaymentItemDto is CardDeliveryPaymentItemDto cardServerPaymentItemDto)
				return RetrieveAdditionalData(cardServerPaymentItemDto);
			if (serverPaymentItemDto is SbrfDeliveryPaymentItemDto sbrfServerPaymentItemDto)
				return RetrieveAdditionalData(sbrfServerPaymentItemDto);
			if (serverPaymentItemDto is SmartSaleDeliveryPaymentItemDto smartSaleServerPaymentItemDto)
				return RetrieveAdditionalData(smartSaleServerPaymentItemDto);
			if (serverPaymentItemDto is TrposDeliveryPaymentItemDto trposApiServerPaymentItemDto)
				return RetrieveAdditionalData(trposApiServerPaymentItemDto);
			if (serverPaymentItemDto is CashDeliveryPaymentItemDto)
				return null;
			if (serverPaymentItemDto is CreditDeliveryPaymentItemDto creditServerPaymentItemDto)
				return RetrieveAdditionalData(creditServerPaymentItemDto);
			if (serverPaymentItemDto is ExternalApiDeliveryPaymentItemDto externalServerPaymentItemDto)
				return RetrieveAdditionalData(externalServerPaymentItemDto);
			if (serverPaymentItemDto is WriteoffDeliveryPaymentItemDto writeoffServerPaymentItemDto)
				return RetrieveAdditionalData(writeoffServerPaymentItemDto);
			if (serverPaymentItemDto is VoucherDeliveryPaymentItemDto voucherServerPaymentItemDto)
				return RetrieveAdditionalData(voucherServerPaymentItemDto);
			if (serverPaymentItemDto is BraratroCard51DeliveryPaymentItemDto braratroCard51ServerPaymentItemDto)
				return RetrieveAdditionalData(braratroCard51ServerPaymentItemDto);

			throw new ArgumentOutOfRangeException(nameof(serverPaymentItemDto), serverPaymentItemDto,
				"Unexpected server payment item of type " + serverPaymentItemDto.GetType().FullName + ".");
		}

		/// <summary>
		/// Copies the credential and converts the search scope with ToApi.
		/// </summary>
		private static BraratroCard51PaymentItemAdditionalData RetrieveAdditionalData(this BraratroCard51DeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			return new BraratroCard51PaymentItemAdditionalData
			{
				Credential = serverPaymentItemDto.Credential,
				SearchScope = serverPaymentItemDto.SearchScope.ToApi()
			};
		}

		private static WeldelixPaymentItemAdditionalData RetrieveAdditionalData(this WeldelixDeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			return new WeldelixPaymentItemAdditionalData { WeldelixCardNumber = serverPaymentItemDto.CardNumber };
		}

		private static CardPaymentItemAdditionalData RetrieveAdditionalData(this CardDeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			// The third constructor argument is left null.
			return new CardPaymentItemAdditionalData(serverPaymentItemDto.CardNumber, serverPaymentItemDto.CustomData, null);
		}

		private static CreditPaymentItemAdditionalData RetrieveAdditionalData(this CreditDeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			// The counteragent is dereferenced without a null check, so a credit item without one
			// throws here.
			return new CreditPaymentItemAdditionalData
			{
				CounteragentUserId = serverPaymentItemDto.Counteragent.Id
			};
		}

		/// <summary>
		/// Like cash, this kind carries no additional data, so only the null check runs.
		/// </summary>
		private static IPaymentItemAdditionalData RetrieveAdditionalData(this SbrfDeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			return null;
		}

		/// <summary>
		/// No additional data for this kind either; null is returned after the argument check.
		/// </summary>
		private static IPaymentItemAdditionalData RetrieveAdditionalData(this SmartSaleDeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			return null;
		}

		/// <summary>
		/// No additional data for this kind either; null is returned after the argument check.
		/// </summary>
		private static IPaymentItemAdditionalData RetrieveAdditionalData(this TrposDeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			return null;
		}

		private static ExternalPaymentItemAdditionalData RetrieveAdditionalData(this ExternalApiDeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			// Only the custom data string is carried over.
			return new ExternalPaymentItemAdditionalData { CustomData = serverPaymentItemDto.CustomData };
		}

		private static WriteoffPaymentItemAdditionalData RetrieveAdditionalData(this WriteoffDeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));
			// Carries the reason and the ratio.
			return new WriteoffPaymentItemAdditionalData
			{
				Reason = serverPaymentItemDto.Reason,
				Ratio = serverPaymentItemDto.Ratio
			};
		}

		private static VoucherPaymentItemAdditionalData RetrieveAdditionalData(this VoucherDeliveryPaymentItemDto serverPaymentItemDto)
		{
			if (serverPaymentItemDto == null)
				throw new ArgumentNullException(nameof(serverPaymentItemDto));

			// Carries only the voucher count.
			return new VoucherPaymentItemAdditionalData
			{
				Count = serverPaymentItemDto.Count
			};
		}

		/// <summary>
		/// Returns the server item id paired with the created stub, which the order-level method
		/// stores for later lookup by combos. Wrappers other than product and compound items throw
		/// InvalidOperationException.
		/// </summary>
		public static Pair<Guid, Stubs.IOrderCookingItemStub> WriteFieldsAndInvokeAction(this RootOrderItemWrapper serverItem, Stubs.IOrderStub orderStub, Stubs.IOrderGuestItemStub guestStub, IEditSession editSession)
		{
			if (serverItem == null)
				throw new ArgumentNullException(nameof(serverItem));
			if (orderStub == null)
				throw new ArgumentNullException(nameof(orderStub));
			if (guestStub == null)
				throw new ArgumentNullException(nameof(guestStub));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));

			if (serverItem is OrderProductItemWrapper serverProductItem)
			{
				var tuple = AddProductOrderItem(serverProductItem, orderStub, guestStub, editSession);
				return new Pair<Guid, Stubs.IOrderCookingItemStub>(tuple.First, tuple.Second);
			}

			if (serverItem is CompoundItemWrapper serverCompoundItem)
			{
				var tuple = AddCompoundOrderItem(serverCompoundItem, orderStub, guestStub, editSession);
				return new Pair<Guid, Stubs.IOrderCookingItemStub>(tuple.First, tuple.Second);
			}

			throw new InvalidOperationException("Unknown serverItem with type: " + serverItem.GetType().FullName + ".");
		}
		
		/// <summary>
		/// Adds a plain product item with course NotSpecified. A price is passed only when the
		/// server marks it predefined, so otherwise the plugin prices the item itself; the comment
		/// and waiter are optional, and modifiers attach to the item stub.
		/// </summary>
		private static Pair<Guid, Stubs.INewOrderProductItemStub> AddProductOrderItem(OrderProductItemWrapper orderProductItem, Stubs.IOrderStub orderStub, Stubs.IOrderGuestItemStub guestStub, IEditSession editSession)
		{
			var serverItemId = orderProductItem.Id;
			var itemProduct = PluginContext.Operations.GetProductById(orderProductItem.Product.ProductId);
			var itemAmount = orderProductItem.Amount;
			var productSize = orderProductItem.Size != null ? PluginContext.Operations.GetProductSizeById(orderProductItem.Size.Id) : null;
			decimal? predefinedPrice = orderProductItem.IsPricePredefined ? orderProductItem.Price : null;

			var itemStub = editSession.AddOrderProductItem(serverItemId, itemAmount, itemProduct, orderStub, guestStub, productSize, OrderItemCourse.NotSpecified, predefinedPrice);

			if (!orderProductItem.Comment.IsNullOrEmpty())
				editSession.ChangeOrderItemComment(orderProductItem.Comment, orderStub, itemStub);

			if (orderProductItem.Waiter != null)
			{
				var waiter = PluginContext.Operations.GetUserById(orderProductItem.Waiter.Id);
				editSession.ChangeOrderItemWaiter(orderStub, itemStub, waiter);
			}

			orderProductItem.Modifiers.ForEach(modifier => 
					AddModifiersToOrderItem((modifierId, modifierAmount, modifierProduct, modifierGroup, modifierPredefinedPrice) => 
							editSession.AddOrderModifierItem(modifierId, modifierAmount, modifierProduct, modifierGroup, 
															orderStub, itemStub, null, modifierPredefinedPrice), 
					modifier, editSession));
			return new Pair<Guid, Stubs.INewOrderProductItemStub>(serverItemId, itemStub);
		}
		/// <summary>
		/// Builds a compound in steps: the container item, its primary component, modifiers common
		/// to the whole item on the container, the primary component's own modifiers, then an
		/// optional secondary component with its modifiers. The amount is not part of
		/// AddOrderCompoundItem and is applied last.
		/// </summary>
		private static Pair<Guid, Stubs.INewOrderCompoundItemStub> AddCompoundOrderItem(CompoundItemWrapper serverCompoundItem, Stubs.IOrderStub orderStub, Stubs.IOrderGuestItemStub guestStub, IEditSession editSession)
		{
			var compoundItemServerId = serverCompoundItem.Id;
			var itemAmount = serverCompoundItem.Amount;
			var productSize = serverCompoundItem.Size != null ? PluginContext.Operations.GetProductSizeById(serverCompoundItem.Size.Id) : null;
			decimal? primaryComponentPrice = serverCompoundItem.PrimaryComponent.IsPricePredefined ? serverCompoundItem.PrimaryComponent.Price : null;
			var primaryProduct = PluginContext.Operations.GetProductById(serverCompoundItem.PrimaryComponent.Product.ProductId);

			// The primary component's product also serves as the product of the compound
			// container.
			var compoundItemStub = editSession.AddOrderCompoundItem(compoundItemServerId, primaryProduct, orderStub, guestStub, productSize, OrderItemCourse.NotSpecified);

			var primaryComponentStub = editSession.AddPrimaryComponent(
				serverCompoundItem.PrimaryComponent.Id, primaryProduct, orderStub,
				compoundItemStub, primaryComponentPrice);
			serverCompoundItem.CommonModifiers.ForEach(
				modifier => AddModifiersToOrderItem((modifierId, modifierAmount, modifierProduct, modifierGroup, modifierPredefinedPrice) =>
					editSession.AddOrderModifierItem(modifierId, modifierAmount, modifierProduct, modifierGroup, orderStub, compoundItemStub, null, modifierPredefinedPrice),
					modifier, editSession));

			serverCompoundItem.PrimaryComponent.Modifiers.ForEach(
				modifier => AddModifiersToOrderItem(
					(modifierId, modifierAmount, modifierProduct, modifierGroup, modifierPredefinedPrice) =>
						editSession.AddOrderModifierItem(modifierId, modifierAmount, modifierProduct, modifierGroup, orderStub, primaryComponentStub, null, modifierPredefinedPrice),
					modifier, editSession));

			if (serverCompoundItem.SecondaryComponent != null)
			{
				var secondaryProduct = PluginContext.Operations.GetProductById(serverCompoundItem.SecondaryComponent.Product.ProductId);
				decimal? secondaryComponentPrice = serverCompoundItem.SecondaryComponent.IsPricePredefined
					? serverCompoundItem.SecondaryComponent.Price
					: null;
				var secondaryComponentStub = editSession.AddSecondaryComponent(serverCompoundItem.SecondaryComponent.Id, secondaryProduct, orderStub, compoundItemStub, secondaryComponentPrice);
				serverCompoundItem.SecondaryComponent.Modifiers.ForEach(
					modifier => AddModifiersToOrderItem(
						(modifierId, modifierAmount, modifierProduct, modifierGroup, modifierPredefinedPrice) =>
							editSession.AddOrderModifierItem(modifierId, modifierAmount, modifierProduct, modifierGroup, orderStub, secondaryComponentStub, null, modifierPredefinedPrice),
						modifier, editSession));
			}

			if (!serverCompoundItem.Comment.IsNullOrEmpty())
				editSession.ChangeOrderItemComment(serverCompoundItem.Comment, orderStub, compoundItemStub);

			if (serverCompoundItem.Waiter != null)
			{
				var waiter = PluginContext.Operations.GetUserById(serverCompoundItem.Waiter.Id);
				editSession.ChangeOrderItemWaiter(orderStub, compoundItemStub, waiter);
			}

			// Amount is set only after all components and modifiers exist.
			editSession.ChangeOrderCookingItemAmount(itemAmount, compoundItemStub, orderStub);

			return new Pair<Guid, Stubs.INewOrderCompoundItemStub>(compoundItemServerId, compoundItemStub);
		}
		
		/// <summary>
		/// Resolves a modifier's product, optional group, amount and predefined price, then hands
		/// them to the callback, so the same code attaches modifiers to a product item, a compound
		/// container or either component.
		/// </summary>
		private static void AddModifiersToOrderItem(
			Action<Guid, int, IProduct, IProductGroup, decimal?> createModifierAction,
			OrderItemModifierWrapper modifier, IEditSession editSession)
		{
			if (modifier == null)
				throw new ArgumentNullException(nameof(modifier));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));

			var modifierId = modifier.Id;
			var modifierProduct = PluginContext.Operations.GetProductById(modifier.Product.ProductId);
			// The group is resolved only when given; the int cast just below drops any fraction,
			// e.g. an amount of 2.7 becomes 2.
			var modifierGroup = modifier.ModifierGroup != null ? PluginContext.Operations.GetProductGroupById(modifier.ModifierGroup.ProductGroupId) : null;
			//Модификаторы доставки - целочисленные
			var modifierAmount = (int)modifier.Amount;
			decimal? modifierPredefinedPrice = modifier.IsPricePredefined ? modifier.Price : null;

			createModifierAction(modifierId, modifierAmount, modifierProduct, modifierGroup, modifierPredefinedPrice);
		}

		/// <summary>
		/// Fills the passed plugin DTO in place and returns that same instance, so callers can pass
		/// a new EmailDto inline.
		/// </summary>
		private static EmailDto WriteFields(this CustomerEmailDto serverEmailDto, EmailDto pluginEmailDto)
		{
			if (serverEmailDto == null)
				throw new ArgumentNullException(nameof(serverEmailDto));
			if (pluginEmailDto == null)
				throw new ArgumentNullException(nameof(pluginEmailDto));

			pluginEmailDto.EmailValue = serverEmailDto.Email;
			pluginEmailDto.Comment = serverEmailDto.Comment;
			pluginEmailDto.IsMain = serverEmailDto.IsMain;

			return pluginEmailDto;
		}

		/// <summary>
		/// Copies only the number and the main flag onto the passed instance and returns it.
		/// </summary>
		private static PhoneDto WriteFields(this CustomerPhoneDto serverPhoneDto, PhoneDto pluginPhone)
		{
			if (serverPhoneDto == null)
				throw new ArgumentNullException(nameof(serverPhoneDto));
			if (pluginPhone == null)
				throw new ArgumentNullException(nameof(pluginPhone));

			pluginPhone.PhoneValue = serverPhoneDto.PhoneNumber;
			pluginPhone.IsMain = serverPhoneDto.IsMain;

			return pluginPhone;
		}

		/// <summary>
		/// A missing region becomes the default value, and Street is dereferenced without a null
		/// check. The same fields are compared by AddressesEqual, so the two must change together.
		/// </summary>
		private static AddressDto WriteFields(this IAddressDto serverAddressDto, AddressDto pluginAddressDto)
		{
			if (serverAddressDto == null)
				throw new ArgumentNullException(nameof(serverAddressDto));
			if (pluginAddressDto == null)
				throw new ArgumentNullException(nameof(pluginAddressDto));

			pluginAddressDto.Line1 = serverAddressDto.Line1;
			pluginAddressDto.Line2 = serverAddressDto.Line2;
			pluginAddressDto.RegionId = serverAddressDto.RegionId.GetValueOrDefault();
			pluginAddressDto.StreetId = serverAddressDto.Street.StreetId;
			pluginAddressDto.House = serverAddressDto.House;
			pluginAddressDto.Building = serverAddressDto.Building;
			pluginAddressDto.Flat = serverAddressDto.Flat;
			pluginAddressDto.Entrance = serverAddressDto.Entrance;
			pluginAddressDto.Floor = serverAddressDto.Floor;
			pluginAddressDto.Doorphone = serverAddressDto.Doorphone;
			pluginAddressDto.Index = serverAddressDto.Index;
			pluginAddressDto.ExternalCartographyId = serverAddressDto.ExternalCartographyId;
			pluginAddressDto.AdditionalInfo = serverAddressDto.AdditionalInfo;

			return pluginAddressDto;
		}
	}
}
