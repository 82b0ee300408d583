/*
 * Carries the delivery order for a screen where it is printed or annulled and is not edited.
 * GetObjectData stores the order under "Order", and the private constructor reads it back under
 * the same key.
 */
extern alias IxteMexApiV9;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Screens;
using IxteMexApiV9::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V9.Data.Screens
{
	/// <summary>Экран-информация, используемый в процессе печати чека\аннулирован доставки</summary>
	[Serializable]
	internal sealed class UnmodifiableDeliveryOrderScreen : IUnmodifiableDeliveryOrderScreen, System.Runtime.Serialization.ISerializable
	{
        /// <summary>
        /// Returns the same delivery order through the general IScreenWithOrder view, so callers
        /// holding either interface see one object.
        /// </summary>
        IOrder IScreenWithOrder.Order => Order;

        public UnmodifiableDeliveryOrderScreen()
        {}

		private UnmodifiableDeliveryOrderScreen(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// The value read under "Order" must be an IDeliveryOrder for this cast to succeed; a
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

        #region IUnmodifiableDeliveryOrderScreen members

        public IDeliveryOrder Order { get; set; }

	    #endregion
	}
}
