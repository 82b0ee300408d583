/*
 * Restaurant entity behind IRestaurant, serialized by hand through ISerializable. GetObjectData
 * writes the inherited Id and six properties under fixed string keys, and the private constructor
 * reads them back under the same keys when a formatter rebuilds the object. These keys are the
 * only link between the two methods, so any renamed property must keep its key or change in both
 * places.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class Restaurant : Entity, IRestaurant, ISerializable 
    {
        /// <summary>
        /// Only the Id is set here. The other properties stay null, Guid.Empty, false or the enums'
        /// zero value until assigned.
        /// </summary>
        public Restaurant(Guid id) : base(id)
        {
        }

        public string CompanyName { get; set; }

        public Guid DepartmentId { get; set; }

        public ICurrencySettings Currency { get; set; }

        public bool IsRoundingDownOrderSum { get; set; }

        public OrderTypeFillRequirements OrderTypeFillRequirements { get; set; }

        public CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; set; }

        /// <summary>
        /// Each key is looked up by name, so the order of the reads does not matter, but a single
        /// missing key aborts the whole rebuild with SerializationException.
        /// </summary>
        private Restaurant(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            CompanyName = (string)info.GetValue("CompanyName", typeof(string));
            DepartmentId = (Guid)info.GetValue("DepartmentId", typeof(Guid));
            Currency = (ICurrencySettings)info.GetValue("Currency", typeof(ICurrencySettings));
            IsRoundingDownOrderSum = (bool)info.GetValue("IsRoundingDownOrderSum", typeof(bool));
            OrderTypeFillRequirements = (OrderTypeFillRequirements) info.GetValue("OrderTypeFillRequirements", typeof(OrderTypeFillRequirements));
            CanDeleteOrdersOutOfCafeSession = (CanDeleteOrdersOutOfCafeSession) info.GetValue("CanDeleteOrdersOutOfCafeSession", typeof(CanDeleteOrdersOutOfCafeSession));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("CompanyName", CompanyName);
            info.AddValue("DepartmentId", DepartmentId);
            // Currency is typed as an interface. The formatter records the concrete object's own
            // type, so the class behind it must be serializable.
            info.AddValue("Currency", Currency);
            info.AddValue("IsRoundingDownOrderSum", IsRoundingDownOrderSum);
            // Both enum values are boxed by AddValue and cast back in the constructor, so both
            // sides must keep using the same enum types.
            info.AddValue("OrderTypeFillRequirements", OrderTypeFillRequirements);
            info.AddValue("CanDeleteOrdersOutOfCafeSession", CanDeleteOrdersOutOfCafeSession);
        }
    }
}
