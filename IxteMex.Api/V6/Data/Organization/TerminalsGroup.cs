/*
 * Holds a terminals-group entity with a Guid id, a name, two flags, a price category and a maximum
 * course number, and round-trips it through ISerializable. GetObjectData writes the id and five
 * values under their property names. The private constructor reads the id first for the Entity
 * base, then the rest by the same names.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class TerminalsGroup : Api.Data.Entity, ITerminalsGroup, ISerializable
    {
        public TerminalsGroup(Guid id)
            : base(id)
        {
        }

        private TerminalsGroup(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            // The key string must match between this read and the write in GetObjectData. Changing
            // it on one side only makes deserialization throw.
            ServicePrintOvaldeNexit = (bool) info.GetValue("ServicePrintOvaldeNexit", typeof(bool));
            AskCashierForMultiCashRegisterPayment = (bool) info.GetValue("AskCashierForMultiCashRegisterPayment", typeof(bool));
            // A null price category round-trips as null. A non-null one is written as a whole
            // object and must be serializable.
            PriceCategory = (IxteMexApiV6::IxteMex.Api.Data.Orders.IPriceCategory) info.GetValue("PriceCategory", typeof(IxteMexApiV6::IxteMex.Api.Data.Orders.IPriceCategory));
            // Unboxed as int, so a stored 0 comes back as 0. A missing key throws rather than
            // defaulting.
            MaxCourseNumber = (int)info.GetValue("MaxCourseNumber", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("ServicePrintOvaldeNexit", ServicePrintOvaldeNexit);
            info.AddValue("AskCashierForMultiCashRegisterPayment", AskCashierForMultiCashRegisterPayment);
            info.AddValue("PriceCategory", PriceCategory);
            info.AddValue("MaxCourseNumber", MaxCourseNumber);
        }

        public string Name { get; set; }

        public bool ServicePrintOvaldeNexit { get; set; }

        public bool AskCashierForMultiCashRegisterPayment { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Orders.IPriceCategory PriceCategory { get; set; }

        public int MaxCourseNumber { get; set; }
    }
}
