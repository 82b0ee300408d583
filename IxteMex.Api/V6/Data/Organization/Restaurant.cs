/*
 * Holds restaurant-level settings for an entity with a Guid id: company name, a department id,
 * currency settings, two rounding flags and two options of aliased types. It round-trips through
 * ISerializable, writing the id and seven values under their property names in GetObjectData and
 * reading them back in the private constructor. The id is read first so the Entity base is built
 * before the body runs.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class Restaurant : Api.Data.Entity, IRestaurant, ISerializable
    {
        public Restaurant(Guid id)
            : base(id)
        {
        }

        private Restaurant(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            CompanyName = (string) info.GetValue("CompanyName", typeof(string));
            // DepartmentId is a second Guid, kept apart from the entity's own Id under its own
            // key.
            DepartmentId = (Guid) info.GetValue("DepartmentId", typeof(Guid));
            // Currency is stored as one nested object, so whichever type implements the interface
            // carries its own values inside this one entry. A null Currency round-trips as null.
            Currency = (IxteMexApiV6::IxteMex.Api.Data.Organization.ICurrencySettings) info.GetValue("Currency", typeof(IxteMexApiV6::IxteMex.Api.Data.Organization.ICurrencySettings));
            IsRoundingDownOrderSum = (bool) info.GetValue("IsRoundingDownOrderSum", typeof(bool));
            IsRoundingPricePerUnit = (bool)info.GetValue("IsRoundingPricePerUnit", typeof(bool));
            // Both option values are read back as the exact aliased types named here. A stream
            // whose stored value has another type fails on the read.
            OrderTypeFillRequirements = (IxteMexApiV6::IxteMex.Api.Data.Organization.OrderTypeFillRequirements)info.GetValue("OrderTypeFillRequirements", typeof(IxteMexApiV6::IxteMex.Api.Data.Organization.OrderTypeFillRequirements));
            CanDeleteOrdersOutOfCafeSession = (IxteMexApiV6::IxteMex.Api.Data.Organization.CanDeleteOrdersOutOfCafeSession)info.GetValue("CanDeleteOrdersOutOfCafeSession", typeof(IxteMexApiV6::IxteMex.Api.Data.Organization.CanDeleteOrdersOutOfCafeSession));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("CompanyName", CompanyName);
            info.AddValue("DepartmentId", DepartmentId);
            info.AddValue("Currency", Currency);
            info.AddValue("IsRoundingDownOrderSum", IsRoundingDownOrderSum);
            info.AddValue("IsRoundingPricePerUnit", IsRoundingPricePerUnit);
            info.AddValue("OrderTypeFillRequirements", OrderTypeFillRequirements);
            info.AddValue("CanDeleteOrdersOutOfCafeSession", CanDeleteOrdersOutOfCafeSession);
        }

        public string CompanyName { get; set; }

        /// <summary>
        /// Guid.Empty until assigned, because the public constructor sets only the entity id.
        /// </summary>
        public Guid DepartmentId { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Organization.ICurrencySettings Currency { get; set; }

        public bool IsRoundingDownOrderSum { get; set; }

        public bool IsRoundingPricePerUnit { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Organization.OrderTypeFillRequirements OrderTypeFillRequirements { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Organization.CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; set; }
    }
}
