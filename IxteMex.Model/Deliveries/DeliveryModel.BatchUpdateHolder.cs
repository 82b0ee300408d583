/*
 * Holds the DeliveryModel properties that expose order state (edit mode, validity, dirtiness,
 * button visibility, location) as plain properties over dependency properties, along with a scope
 * object for batch updates and a flags enum of update kinds. Every getter reads through GetValue.
 * Properties with a private setter write through a private property key, so code outside the class
 * can read them but cannot set them. BatchUpdateHolder pairs BeginBatchUpdate with EndBatchUpdate,
 * so a using block around a group of edits keeps the two calls balanced.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Model.Deliveries
{
	internal sealed partial class DeliveryModel : DisposableModelBase<DeliveryModel>, IDeliveryModel
    {
	    public bool MarketingSourceRequired
	    {
		    get => (bool)GetValue(MarketingSourceRequiredProperty);
		    private set => SetValue(MarketingSourceRequiredPropertyKey, value);
	    }

	    public bool TimeToCookExceededNeedShowNotification
	    {
		    get => (bool)GetValue(TimeToCookExceededNeedShowNotificationProperty);
		    private set => SetValue(TimeToCookExceededNeedShowNotificationPropertyKey, value);
	    }

		public bool CanPrintOrder => (bool)GetValue( CanPrintOrderProperty );
		public bool CanViewOrderData => (bool)GetValue( CanViewOrderDataProperty );

		public string ProductListStringView => (string)GetValue( ProductListStringViewProperty );

		public string ProductListHierarchicalStringView => (string)GetValue( ProductListHierarchicalStringViewProperty );

		public DeliveryEditMode CurrentEditMode
		{
			get => (DeliveryEditMode)GetValue( CurrentEditModeProperty );
			set => SetValue( CurrentEditModeProperty, value );
		}

		public bool SplitBetweenPersons
		{
			get => (bool)GetValue( SplitBetweenPersonsProperty );
			set => SetValue( SplitBetweenPersonsProperty, value );
		}

		public bool InBatchUpdate
		{
			get => (bool)GetValue( InBatchUpdateProperty );
			private set => SetValue( InBatchUpdatePropertyKey, value );
		}

		public bool IsNew
		{
			get => (bool)GetValue( IsNewProperty );
			set => SetValue( IsNewProperty, value );
		}

		public bool IsDirty
		{
			get => (bool)GetValue( IsDirtyProperty );
			private set => SetValue( IsDirtyPropertyKey, value );
		}

		public bool IsValidDeliveryDataInput => (bool)GetValue( IsValidDeliveryDataInputProperty );

		public bool IsValidDeliveryOrderInput => (bool)GetValue( IsValidDeliveryOrderInputProperty );

		public bool IsValidInput => (bool)GetValue( IsValidInputProperty );

		public bool OrderIsDirty
		{
			get => (bool)GetValue( OrderIsDirtyProperty );
			set => SetValue( OrderIsDirtyProperty, value );
		}

		public bool HasUnappliedChanges => (bool)GetValue( HasUnappliedChangesProperty );

		public OrderLocation Location
		{
			get => (OrderLocation)GetValue( LocationProperty );
			set => SetValue( LocationProperty, value );
		}

		public bool ShowOrderPrintButton => (bool)GetValue( ShowOrderPrintButtonProperty );

		public bool ShowOrderCookedButton => (bool)GetValue( ShowOrderCookedButtonProperty );

		public bool ShowOrderPackedButton => (bool)GetValue( ShowOrderPackedButtonProperty );

		public bool IsPreliminaryPaymentEnabled => (bool)GetValue( IsPreliminaryPaymentEnabledProperty );

		private sealed class BatchUpdateHolder : IDisposable
		{
			private readonly DeliveryModel delivery;
			private bool disposed;

			/// <summary>
			/// Creating the holder starts the batch at once, so the holder has to be disposed to
			/// end it.
			/// </summary>
			public BatchUpdateHolder(DeliveryModel delivery)
			{
				this.delivery = delivery;
				delivery.BeginBatchUpdate();
			}

			public void Dispose()
			{
				// A second Dispose returns here, so one holder calls EndBatchUpdate at most once,
				// for example when Dispose is called explicitly and then again at the end of a
				// using block.
				if (disposed)
				{
					return;
				}

				delivery.EndBatchUpdate();
				// The flag is set only after EndBatchUpdate returns, so if EndBatchUpdate throws,
				// a later Dispose tries it again.
				disposed = true;
			}
		}

		/// <summary>
		/// Each member is a separate bit, so kinds can be combined and tested together:
		/// DeliveryCreated | DeliveryEdited gives 0x05, and None (0) means no bit is set.
		/// </summary>
		[Flags]
		private enum DeliveryUpdateType
		{
			None = 0x00,
			DeliveryCreated = 0x01,
			DeliveryCreatedToBlackListCustomer = 0x02,
			DeliveryEdited = 0x04,
			DeliveryCancelled = 0x08,
			DeliveryProblemChanged = 0x10,
			DeliveryOrderTypeChanged = 0x20
		}
	}
}
