/*
 * Carries the delivery order shown on a delivery edit screen as a serializable value.
 * GetObjectData writes the order under the key "Order", and the private constructor reads that
 * same key back, so the two key names must stay in step.
 */
extern alias IxteMexApiV9;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using IxteMex.Api.Attributes;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Screens;
using IxteMexApiV9::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V9.Data.Screens
{
	/// <summary>Экран-информация, используемый при открытии\редактировании даннных доставки</summary>
	[Serializable]
	internal sealed class DeliveryOrderEditScreen : IDeliveryOrderEditScreen, System.Runtime.Serialization.ISerializable
	{
        /// <summary>
        /// The base screen interface exposes the order as IOrder. This explicit member returns the
        /// same delivery order, so code holding either interface sees one object.
        /// </summary>
        IOrder IScreenWithOrder.Order => Order;

        public DeliveryOrderEditScreen()
        {}

		private DeliveryOrderEditScreen(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// The value stored under "Order" must be an IDeliveryOrder for this cast to succeed; a
			// stored null is restored as null.
			Order = (IDeliveryOrder)info.GetValue("Order", typeof(IDeliveryOrder));
		}

        /// <summary>В сериализационный поток записываются только пригодные для передачи сущности</summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Order", Order);
        }

        #region IDeliveryOrderEditScreen members
        public IDeliveryOrder Order { get; set; }
	    #endregion
	}
}
