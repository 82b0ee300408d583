/*
 * Implements the delivery model's lifecycle actions: status transitions guarded by the current
 * status, aggregation of cooking and packing times from order items, repricing on time change, and
 * saving. UpdateOrder picks, from the delivery status and the payment-before-send rule, whether
 * the order is held as an editable open order, as locked read-only info, or both. Edits mark
 * IsDirty through DataPropertyChanged unless an InUpdate scope is active. SaveChanges computes the
 * update type by comparing model values with BaseDelivery before WriteDeliveryBuilderFields
 * overwrites them, then saves, fires events and reloads the model from the saved entity.
 */
#region using

using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;

using Brarovo.Common;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Model.Orders;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using Address = Brarovo.CashServer.Services.Data.Address;

#endregion

namespace IxteMex.Model.Deliveries
{
	internal sealed partial class DeliveryModel :
		DisposableModelBase<DeliveryModel>,
		IDeliveryModel
	{
		/// <summary>
		/// Unconfirmed and New keep the order editable with no locked info, while Waiting, OnWay
		/// and Delivered keep it editable but also attach locked info. Closed and Cancelled drop
		/// the editable order.
		/// </summary>
		private void UpdateOrder(IDeliveryOrderEntity order, DeliveryStatus status)
		{
			switch (status)
			{
				#region deliveryStatus
				case DeliveryStatus.Unconfirmed:
					UpdateOrder(order, null, order);
					// Order is non-null here because the call above passed a non-null open order,
					// which creates or updates it.
					Order.DisplayGuests = Builder.Delivery.SplitBetweenPersons;

					return;
				case DeliveryStatus.New:
					UpdateOrder(order, null, order);
					Order.DisplayGuests = Builder.Delivery.SplitBetweenPersons;
					return;
				case DeliveryStatus.Waiting:
				case DeliveryStatus.OnWay:
				case DeliveryStatus.Delivered:
					{
						// When payment comes before sending (for example self-service), an active
						// delivery is shown like a closed one, without an editable order.
						if (IsPaymentBeforeSendDelivery(order.Status, status))
							goto case DeliveryStatus.Closed;
						UpdateOrder(order, new LockedOrderInfoModel(order, ModelFactory.AllOrders.NeedDisplayGuests(order)), order);
						return;
					}
				case DeliveryStatus.Closed:
				case DeliveryStatus.Cancelled:
					{
						if (order.Status != OrderStatus.DELETED)
						{
							// A null open order makes the overload dispose and clear any existing
							// Order model; a deleted order gets no locked info either.
							UpdateOrder(null, new LockedOrderInfoModel(order, ModelFactory.AllOrders.NeedDisplayGuests(order)), order);
						}
						else
						{
							UpdateOrder(null, null, order);
						}
						return;
					}
				#endregion
				default:
					throw new UnsupportedEnumValueException<DeliveryStatus>(Status);
			}
		}

		private void UpdateOrder(IBaseOrderEntity openOrder, ILockedOrderInfoModel lockedOrderInfo,
			IDeliveryOrderEntity order)
		{
			// A fresh lazy builder is made from the latest entity on every update; the Builder
			// property falls back to it only when no open order builder exists.
			builder = new Lazy<IDeliveryOrderBuilder>(order.CreateBuilder);

			if (openOrder != null)
			{
				// The first open order creates the model and registers it via AddDisposable; later
				// calls update the same instances in place, so the cast below relies on OrderInfo
				// having been set in this branch.
				if (Order == null)
				{
					Order = AddDisposable(ModelFactory.AllOrders.GetOrderDisposable(openOrder));
					OrderInfo = new OpenedOrderInfoModel(openOrder);
				}
				else
				{
					Order.Update(openOrder);
					((OpenedOrderInfoModel)OrderInfo).Update(openOrder);
				}
			}
			else
			{
				// Disposed before being cleared so the order model does not outlive its use.
				Order?.Dispose();
				Order = null;
				OrderInfo = null;
			}

			LockedOrderInfo = lockedOrderInfo;

		}

		public void SetConfirmed(DateTime dateTime)
		{
			// Reverse of SetUnconfirmed: only Unconfirmed moves to New, stamping the confirmation
			// time.
			if (Status != DeliveryStatus.Unconfirmed) throw new InvalidOperationException("Can deliver only unconfirmed delivery");

			ConfirmTime = dateTime;
			Status = DeliveryStatus.New;
		}

		public void SetUnconfirmed()
		{
			if (Status != DeliveryStatus.New) throw new InvalidOperationException("Can unconfirm only new delivery");

			ConfirmTime = null;
			Status = DeliveryStatus.Unconfirmed;
		}

		public void SetDelivered(DateTime dateTime)
		{
			// Requires OnWay and a send time no later than the delivery time; equal times pass.
			if (Status != DeliveryStatus.OnWay) throw new InvalidOperationException("Can deliver only OnWay delivery");
			if (!LastSendTime.HasValue) throw new InvalidOperationException("Delivery send time was not set");
			if (LastSendTime.Value > dateTime) throw new InvalidOperationException("Deliver time should be greater than send time");

			ActualTime = dateTime;
			Status = DeliveryStatus.Delivered;
		}

		public void SetNotDelivered()
		{
			// Reverts to OnWay but keeps LastSendTime, so SetDelivered can be called again.
			if (Status != DeliveryStatus.Delivered) throw new InvalidOperationException("Can cancel deliver only Delivered delivery");

			ActualTime = null;
			Status = DeliveryStatus.OnWay;
		}
		
		/// <summary>
		/// Takes the latest finish time over non-deleted cooking items, e.g. 12:05 and 12:20 give
		/// 12:20. One unfinished item clears both cooking and packed times and marks dirty even if
		/// they were already null; with no items the result is DateTime.MinValue.
		/// </summary>
		public void SetCookingFinishTime()
		{
			var lastCookingFinishTime = DateTime.MinValue;
			foreach (var orderItem in Builder.Items.OfType<ICookingOrderItem>().WhereNotDeleted())
			{
				if (!orderItem.CookingFinishTime.HasValue)
				{
					PackedTime = CookingFinishTime = null;
					IsDirty = true;
					return;
				}
				if (orderItem.CookingFinishTime > lastCookingFinishTime)
					lastCookingFinishTime = orderItem.CookingFinishTime.Value;
			}
			if (CookingFinishTime != lastCookingFinishTime)
			{
				CookingFinishTime = lastCookingFinishTime;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Same scheme as SetCookingFinishTime, but an unpacked item clears only PackedTime.
		/// </summary>
		public void SetPackedTime()
		{
			var lastPackedTime = DateTime.MinValue;
			foreach (var orderItem in Builder.Items.OfType<ICookingOrderItem>().WhereNotDeleted())
			{
				if (!orderItem.PackedTime.HasValue)
				{
					PackedTime = null;
					IsDirty = true;
					return;
				}
				if (orderItem.PackedTime > lastPackedTime)
					lastPackedTime = orderItem.PackedTime.Value;
			}
			if (PackedTime != lastPackedTime)
			{
				PackedTime = lastPackedTime;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Reprices the order at the new time: predefined prices are refreshed only without a web
		/// restrictions provider, then the order is reloaded from its builder and discounts and
		/// totals are recalculated.
		/// </summary>
		public void ChangeDateTime(DateTime dateTime)
		{
			DateTime = dateTime;

			if (Order != null)
			{
				Order.Builder.PricingTime = DateTime;

                if (!Services.ApiExtensions.HasWebDeliveryRestrictionsProvider)
                {
                    Order.UpdateOrderProductPredefinedPricesIfNeed();
                }
				Order.UpdateOrderProductPrices();
				Order.Update(Order.Builder.ToBaseOrder());
				Order.UpdateDiscountsAndTotalSum(null);
			}
		}

		public void Close()
		{
			if (Status != DeliveryStatus.Delivered) throw new InvalidOperationException("Can close only Delivered delivery");

			// Stamped with the local clock and copied to the customer's last order date.
			CloseTime = DateTime.Now;
			Status = DeliveryStatus.Closed;

			if (Customer != null)
			{
				Customer.LastOrderDate = CloseTime;
			}
		}

		public void CancelClose()
		{
			// Self-service deliveries cannot be reopened; others return to Delivered with
			// CloseTime cleared.
			if (IsSelfService) throw new InvalidOperationException("Can cancel close only non self-service delivery");
			if (Status != DeliveryStatus.Closed) throw new InvalidOperationException("Can cancel close only Closed delivery");

			CloseTime = null;
			Status = DeliveryStatus.Delivered;
		}

		/// <summary>
		/// While the returned scope is alive, isUpdating stops DataPropertyChanged from marking the
		/// model dirty and change tracking of this model is suspended; disposing it restores both.
		/// </summary>
		private IDisposable InUpdate()
		{
			isUpdating = true;
			return new CompositeDisposable(
				Tracker.WithoutTrackingOf(this),
				Disposable.Create(() => { isUpdating = false; }));
		}

		public void BeginWait()
		{
			if (Status != DeliveryStatus.New)
			{
				throw new InvalidOperationException("deliveryModel status is not New");
			}

			Status = DeliveryStatus.Waiting;
		}

		public bool PaymentBeforeSendDelivery => IsPaymentBeforeSendDelivery(Builder.Status, Status);

		/// <summary>
		/// Self-service and Closed or Cancelled deliveries always count as paid before sending; New
		/// and Unconfirmed follow the AT_DELIVERY_SEND config option; Waiting, OnWay and Delivered
		/// count only while the order status is CLOSING.
		/// </summary>
		private bool IsPaymentBeforeSendDelivery(OrderStatus orderStatus, DeliveryStatus deliveryStatus)
		{
			if (IsSelfService)
			{
				return true;
			}

			if (deliveryStatus.In(DeliveryStatus.Closed, DeliveryStatus.Cancelled))
			{
				return true;
			}

			if (deliveryStatus.In(DeliveryStatus.New, DeliveryStatus.Unconfirmed))
			{
				return Services.Config.DeliveryPaymentTimeOption == DeliveryPaymentTimeOption.AT_DELIVERY_SEND;
			}

			return orderStatus == OrderStatus.CLOSING;
		}

		public void SendDelivery()
		{
			if (Status != DeliveryStatus.Waiting)
			{
				throw new InvalidOperationException("Can send only waiting delivery");
			}

			// A courier is mandatory unless self-service; LastSendTime set below is what
			// SetDelivered later checks.
			if (!IsSelfService && Courier == null)
			{
				throw new InvalidOperationException("Can send only delivery with selected courier");
			}

			LastSendTime = DateTime.Now;
			Status = DeliveryStatus.OnWay;
		}

		private void IsSelfServicePropertyChanged()
		{
			NormalizeAddressAndCourierInput();
		}

		public void SetAddressZoneBinding(IDeliveryZoneAddressBindingModel binding)
		{
			CurrentAddressZoneBinding = binding;
			// The index is copied from the zone binding only when address lookup is off; a null
			// binding clears it.
			if (!UseAddressLookup) Address.Index = CurrentAddressZoneBinding?.Index;
		}

		public IDelivery BaseDelivery => Builder?.Delivery;

		/// <summary>
		/// Prefers the open order's builder and falls back to the lazy one created in UpdateOrder.
		/// </summary>
		public IDeliveryOrderBuilder Builder => Order?.Builder != null ? (IDeliveryOrderBuilder)Order.Builder : builder?.Value;

		protected override void DisposeCore()
		{
			// Unsubscribes before disposing the address so no change handler runs on a disposed
			// object.
			Address.PropertyChanged -= Address_PropertyChanged;
			Address.Dispose();
			OriginalAddressLocationInfo?.Dispose();

			base.DisposeCore();
		}

		public override string ToString()
		{
			return String.Format("Id: {0}, Number: {1}", Id, Number);
		}

		public string CityPhoneCode
		{
			// Uses the street's city when known; otherwise returns codes only if exactly one
			// non-deleted city exists and its value holds a single code, so "a;b" yields null.
			get
			{
				if (Address.Street != null)
					return Address.Street.City.PhoneCodes;

				var cities = Services.ServerEntities.GetAllNotDeleted<ICity>().ToList();
				if (cities.Count == 1)
				{
					var onlyCity = cities.Single();
					if (onlyCity.PhoneCodes.IsNullOrWhiteSpace() || onlyCity.PhoneCodes.Split(';').Length != 1)
						return null;
					return onlyCity.PhoneCodes;
				}
				return null;
			}
		}

		public void ChangeCourier(ICourier courier)
		{
			// When the current courier is external, the comment is recalculated from the old and
			// new external courier comments before the courier is replaced.
			if (Courier?.IsExternalCourier ?? false)
			{
				Comment = Services.Deliveries.CalculateDeliveryCommentWithCourierComment(
					Comment, courier?.ExternalCourier?.Courier?.Comment, Courier.ExternalCourier?.Courier?.Comment);
			}

			Courier = courier;
		}

		public void RenewOriginalAddressData()
		{
			if (OriginalAddressLocationInfo == null)
			{
				throw new InvalidOperationException("OriginalAddressLocationInfo is expected to be not null.");
			}

			var newLocation = Location?.Clone();

			Log.Info($"Storing current delivery {Builder.ToLogString()} Location: ({Location?.Latitude}, {Location?.Longitude}).");
			OriginalAddressLocationInfo.UpdateLocation(newLocation);

			// The location is always snapshotted; the address only when fields differ. The stored
			// address is replaced by a clone and the previous one disposed only after the swap.
			if (!OriginalAddressLocationInfo.Address.FieldsEqualsTo(Address))
			{
				Log.Info("Storing current delivery " + Builder.ToLogString() + " Address: " + Address.StringView + ".");

				// |1| OLD ADDRESS MUST BE DISPOSED (CORRECT DELETION OF CACHED OBJECTS)
				var prevAddressModel = OriginalAddressLocationInfo.Address;

				// |2| CLONED NEW DELIVERY ADDRESS MUST BE USED (DISPOSE OF DELIVERY IS POSSIBLE)
				var newAddressModel = Address.Clone();

				OriginalAddressLocationInfo.UpdateAddress(newAddressModel);

				prevAddressModel.Dispose();
			}
		}

		private void SplitBetweenPersonsChanged(DpChangedEventArgs<bool> dpChangedEventArgs)
		{
			// Ignored without an order; otherwise marks dirty and syncs guest display.
			if (Order == null) return;
			DataPropertyChanged();
			Order.DisplayGuests = dpChangedEventArgs.NewValue;
			// Switching splitting on with a single unnamed guest passes a null name to
			// UpdateGuestName for that guest.
			if (dpChangedEventArgs.NewValue && Order.Guests.Count == 1 && string.IsNullOrWhiteSpace(Order.Guests[0].Name))
			{
				Order.UpdateGuestName(Order.Guests[0], null);
			}

			SplitBetweenPersonsPropertyChanged.Invoke(this, EventArgs.Empty);
		}

		private void CurrentEditModeChanged(DpChangedEventArgs<DeliveryEditMode> dpChangedEventArgs)
		{
			// Nothing is sent when there is no builder; the notification depends on whether the
			// client data screen or the order screen is now active.
			var deliveryOrderEntity = Builder?.ToBaseOrder();
			if (deliveryOrderEntity == null) return;

			var customerEntity = BaseDelivery?.TryGetCustomer();

			if (dpChangedEventArgs.NewValue == DeliveryEditMode.DeliveryData)
				Services.ApiExtensions.Notifications.NotifyOnDeliveryClientEditScreenChanged(deliveryOrderEntity, customerEntity);
			else
				Services.ApiExtensions.Notifications.NotifyOnDeliveryOrderEditScreenChanged(deliveryOrderEntity, customerEntity);
		}

		public void SaveChanges(ILockedObjectsToken token)
		{
			// Must run before WriteDeliveryBuilderFields, which overwrites the BaseDelivery values
			// this compares against.
			var updateType = CalculateDeliveryUpdateType();

			if (IsNew || IsDirty)
			{
				WriteDeliveryBuilderFields();

				// Checks the untrimmed length after the builder is written; the exception leaves
				// IsNew and IsDirty unchanged.
				if (ProblemComment != null && ProblemComment.Length > 1000)
				{
					throw new InvalidOperationException(
						$"Delivery problem comment is too long. AvailableLength={1000}, ActualLength = {ProblemComment.Length}");
				}

				IsNew = false;
				IsDirty = false;
			}

			// Phones are masked before logging.
			Log.DebugFormat("Saving delivery #{0}({1}): phone {2}, customer phones {3}", Builder.Number, Builder.Delivery.Id,
				CardUtils.MaskCardTrack(Builder.Delivery.Phone), Customer?.Phones.Select(i => CardUtils.MaskCardTrack(i.Number)).Join(", "));

			var deliveryEntity = Builder.ToBaseOrder();
			deliveryEntity.Save(token);
			((CustomerModel)Customer)?.SaveChanges();

			FireEvents(updateType, deliveryEntity, Customer?.BaseCustomer);
			// Reloads the model from the saved entity so it reflects what was stored.
			Update(deliveryEntity, Customer?.BaseCustomer);
		}

		public void WriteDeliveryBuilderFields()
		{
			BaseDelivery.Status = Status;
			BaseDelivery.CourierDebtSum = CourierDebtSum;
			BaseDelivery.LastDefaultTerminalDeliveryDurationInMinutes = LastDefaultTerminalDeliveryDurationInMinutes;
			BaseDelivery.LastVerifiedDeliveryRestrictionsHash = LastVerifiedDeliveryRestrictionsHash;
			BaseDelivery.MarketingSource = MarketingSource;

			// Comment, Phone, CustomerName and Email are trimmed in the model as well as in
			// BaseDelivery; PhoneExtension and ProblemComment only in BaseDelivery.
			BaseDelivery.Comment = Comment = Comment.TrimSafe();
			BaseDelivery.DeliverTime = DateTime;
			BaseDelivery.ConfirmTime = ConfirmTime;
			BaseDelivery.LastSendTime = LastSendTime;
			BaseDelivery.PrintTime = LastServicePrintTime;
			BaseDelivery.BillDateTime = BillTime;
			BaseDelivery.ActualTime = ActualTime;
			BaseDelivery.CloseTime = CloseTime;
			BaseDelivery.CancelTime = CancelTime;
			BaseDelivery.CookingFinishTime = CookingFinishTime;
			BaseDelivery.PackedTime = PackedTime;
			BaseDelivery.PredictedCookingCompleteTime = PredictedCookingCompleteTime;
			BaseDelivery.PredictedDeliveryTime = PredictedDeliveryTime;
			BaseDelivery.BillPrinted = BillPrinted;
			BaseDelivery.IsPrintedBillActual = IsPrintedBillActual;
			BaseDelivery.DeliveryDurationInMinutes = DeliveryDurationInMinutes;
			BaseDelivery.FixedRestrictions = FixedRestrictions;
			BaseDelivery.Phone = Phone = Phone.TrimSafe();
			BaseDelivery.PhoneExtension = PhoneExtension.TrimSafe();
			BaseDelivery.CustomerName = CustomerName = CustomerName.TrimSafe();
			BaseDelivery.Email = Email = Email.TrimSafe();
			BaseDelivery.HasProblem = HasProblem;
			BaseDelivery.ProblemComment = ProblemComment.TrimSafe();
			BaseDelivery.DeliveryOperator = Operator;
			BaseDelivery.SplitBetweenPersons = SplitBetweenPersons;
			BaseDelivery.Latitude = Location?.Latitude;
			BaseDelivery.Longitude = Location?.Longitude;
			// For self-service this clears the address and courier before they are written below,
			// so BaseDelivery gets a null address and no courier.
			SelfServiceAddressNormalize();

			BaseDelivery.IsCourierSelectedManually = IsCourierSelectedManually;

			if (!IsSelfService)
			{
				// An empty house becomes "-" and a missing street falls back to EMPTY_STREET_ID.
				var houseValue = string.IsNullOrEmpty(Address.House) ? "-" : Address.House;

				BaseDelivery.Address = new Address(
					Address.Line1.TrimSafe(),
					Address.Line2.TrimSafe(),
					houseValue.TrimSafe(),
					Address.Building.TrimSafe(),
					Address.Flat.TrimSafe(),
					Address.Entrance.TrimSafe(),
					Address.Floor.TrimSafe(),
					Address.Doorphone.TrimSafe(),
					Address.Index,
					Address.ExternalCartographyId,
					Address.AdditionalInfo.TrimSafe(),
					Address.Street?.Id ?? PredefinedGuids.EMPTY_STREET_ID.Id,
					Address.Region,
					Address.IsMain
				);
			}
			else
			{
				BaseDelivery.Address = null;
			}

			BaseDelivery.CustomerId = Customer?.BaseCustomer.Id;

			if (Courier != null)
			{
				// An external courier leaves BaseDelivery.Courier null and passes its data to the
				// service; otherwise any external courier data is cleared.
				if (Courier.IsExternalCourier)
				{
					BaseDelivery.Courier = null;
					Services.Deliveries.SetExternalCourierServiceData(Builder, Courier.ExternalCourier, CurrentUser);
				}
				else
				{
					BaseDelivery.Courier = Courier.User;
					Services.Deliveries.SetExternalCourierServiceData(Builder, null, CurrentUser);
				}
			}
			else
			{
				BaseDelivery.Courier = null;
				Services.Deliveries.SetExternalCourierServiceData(Builder, null, CurrentUser);
			}
		}

		public void SetDirty(bool isDirty = true)
		{
			IsDirty = isDirty;
		}

		public void DiscardUnappliedChanges()
		{
			// A new delivery has no stored entity to reload from.
			if (IsNew) throw new InvalidOperationException();

			Update(Services.FrontEntities.Get<IDeliveryOrderEntity>(Builder.Id), Customer?.BaseCustomer);
		}

		public void NormalizeAddressAndCourierInput()
		{
			SelfServiceAddressNormalize();

			if (!IsSelfService)
			{
				// Trimming applies only to non-self-service addresses; self-service ones are
				// cleared.
				Address.TrimStringProperties();
			}
		}

		public void SelfServiceAddressNormalize()
		{
			if (IsSelfService)
			{
				Address.Street = null;
				Address.Line1 = string.Empty;
				Address.Line2 = string.Empty;
				Address.House = string.Empty;
				Address.Building = string.Empty;
				Address.Flat = string.Empty;
				Address.Entrance = string.Empty;
				Address.Floor = string.Empty;
				Address.Doorphone = string.Empty;
				Address.Index = string.Empty;
				Address.ExternalCartographyId = string.Empty;
				Address.AdditionalInfo = string.Empty;
				Address.Region = null;
				// Clears the courier too, updating the comment first if the old courier was
				// external.
				ChangeCourier(null);
			}
		}

		private void DataPropertyChanged()
		{
			// Changes applied inside an InUpdate scope do not count as user edits.
			if (isUpdating)
				return;

			IsDirty = true;
		}

		private int BatchUpdateCount { get; set; }

		/// <summary>
		/// Batches nest through a counter: two begins need two ends, and InBatchUpdate turns false
		/// only when the count returns to zero.
		/// </summary>
		private void BeginBatchUpdate()
		{
			BatchUpdateCount++;
			InBatchUpdate = true;
		}

		private void EndBatchUpdate()
		{
			// An end without a matching begin throws instead of letting the count go negative.
			if (BatchUpdateCount == 0)
				throw new InvalidOperationException("Delivery not in batch update");

			BatchUpdateCount--;
			if (BatchUpdateCount > 0)
				return;

			InBatchUpdate = false;
		}

		public IDisposable BatchUpdate()
		{
			return new BatchUpdateHolder(this);
		}

		private DeliveryUpdateType CalculateDeliveryUpdateType()
		{
			// Flags accumulate: a new delivery for a blacklisted customer with a newly set problem
			// gives DeliveryCreated, DeliveryCreatedToBlackListCustomer and
			// DeliveryProblemChanged. DeliveryEdited applies only to existing deliveries.
			var updateType = DeliveryUpdateType.None;

			if (IsNew)
			{
				updateType |= DeliveryUpdateType.DeliveryCreated;
				if (Customer != null && Customer.InBlackList)
				{
					updateType |= DeliveryUpdateType.DeliveryCreatedToBlackListCustomer;
				}
			}

			if (IsDirty && !IsNew)
				updateType |= DeliveryUpdateType.DeliveryEdited;

			// XOR is true when the problem flag differs from the stored value in either direction.
			if (HasProblem ^ BaseDelivery.HasProblem)
				updateType |= DeliveryUpdateType.DeliveryProblemChanged;

			// Reported only on the transition into Cancelled, not on later saves of an already
			// cancelled delivery.
			if (Status == DeliveryStatus.Cancelled && BaseDelivery.Status != DeliveryStatus.Cancelled)
				updateType |= DeliveryUpdateType.DeliveryCancelled;

			return updateType;
		}
	}
}
