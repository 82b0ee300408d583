extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V7.Data.Orders
{
    [Serializable]
    internal sealed class CourierWorkload : ICourierWorkload, ISerializable
    {
        public CourierWorkload()
        { }
        
        public IUser Courier { get; set; }

        public int DeliveriesCount { get; set; }

	    private CourierWorkload(SerializationInfo info, StreamingContext context)
	    {
		    Courier = (IUser)info.GetValue("Courier", typeof(IUser));
		    DeliveriesCount = (int)info.GetValue("DeliveriesCount", typeof(int));
		}

	    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
			    throw new ArgumentNullException(nameof(info));
			}

		    info.AddValue("Courier", Courier);
		    info.AddValue("DeliveriesCount", DeliveriesCount);
		}
    }
}
