extern alias IxteMexApiV6;
using System;
using System.Runtime.Serialization;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Orders
{
    [Serializable]
    internal sealed class KitchenWorkload : IKitchenWorkload, ISerializable
    {
        public KitchenWorkload()
        { }
        
        public ICookingPlaceType CookingPlaceType { get; set; }

        public int KitchenWorkloadInMinutes { get; set; }

        public int CookCount { get; set; }

	    private KitchenWorkload(SerializationInfo info, StreamingContext context)
	    {
		    CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
		    KitchenWorkloadInMinutes = (int)info.GetValue("KitchenWorkloadInMinutes", typeof(int));
		    CookCount = (int)info.GetValue("CookCount", typeof(int));
	    }

	    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
			    throw new ArgumentNullException(nameof(info));
			}

		    info.AddValue("CookingPlaceType", CookingPlaceType);
		    info.AddValue("KitchenWorkloadInMinutes", KitchenWorkloadInMinutes);
			info.AddValue("CookCount", CookCount);
		}
    }
}
