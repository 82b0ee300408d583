/*
 * Holds an order and the payment split mode for a payment screen, and serializes both through
 * ISerializable. GetObjectData writes the keys "PaymentSplitMode" and "Order", and the private
 * constructor reads the same two keys. Renaming or adding a property needs matching changes in
 * both places.
 */
extern alias IxteMexApiV9;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Screens;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using System.Reactive.Subjects;

namespace IxteMex.Api.V9.Data.Screens
{
	/// <summary>Информация об окне оплаты для предоставления\редактирования информации о дополнительных способах оплаты</summary>
	[Serializable]
	internal sealed class OrderPayScreen : IOrderPayScreen, System.Runtime.Serialization.ISerializable
	{
		public OrderPayScreen()
		{}

		/// <summary>
		/// Runs during deserialization. SerializationInfo throws when a requested key is absent, so
		/// data written without either key cannot be restored.
		/// </summary>
		private OrderPayScreen(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			PaymentSplitMode = (PaymentSplitMode)info.GetValue("PaymentSplitMode", typeof(PaymentSplitMode));
			Order = (IOrder)info.GetValue("Order", typeof(IOrder));
		}

        /// <summary>В сериализационный поток записываются только пригодные для передачи сущности</summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // The enum is stored as a boxed value and cast back from the same key on read.
            info.AddValue("PaymentSplitMode", PaymentSplitMode);
            info.AddValue("Order", Order);
        }

        #region IOrderPayScreen members
        public PaymentSplitMode PaymentSplitMode { get; set; }
        public IOrder Order { get; set; }
	    #endregion
	}
}
