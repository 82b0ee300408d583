extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
    [Serializable]
    internal sealed class DeliveryTerminalWorkload : IDeliveryTerminalWorkload, ISerializable
    {
        public DeliveryTerminalWorkload()
        {}

        public System.Collections.Generic.IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; internal set; }

        public System.Collections.Generic.IReadOnlyList<ICourierWorkload> CourierWorkload { get; internal set; }

        public bool IsTimePeak { get; set; }
        
        private DeliveryTerminalWorkload(SerializationInfo info, StreamingContext context)
        {
            KitchenWorkload = (System.Collections.Generic.IReadOnlyList<IKitchenWorkload>)info.GetValue("KitchenWorkload", typeof(System.Collections.Generic.IReadOnlyList<IKitchenWorkload>));
            CourierWorkload = (System.Collections.Generic.IReadOnlyList<ICourierWorkload>)info.GetValue("CourierWorkload", typeof(System.Collections.Generic.IReadOnlyList<ICourierWorkload>));
            IsTimePeak = (bool) info.GetValue("IsTimePeak", typeof(bool));
        }
				
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
                throw new ArgumentNullException(nameof(info));
			}

            info.AddValue("KitchenWorkload", KitchenWorkload);
            info.AddValue("CourierWorkload", CourierWorkload);
            info.AddValue("IsTimePeak", IsTimePeak);
		}
    }
}
