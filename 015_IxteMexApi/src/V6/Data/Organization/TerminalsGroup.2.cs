/*
 * Terminals-group entity behind ITerminalsGroup, serialized by hand. GetObjectData writes the
 * inherited Id, a name, two flags, a price-category reference and an int under string keys. The
 * private constructor reads the same keys back, so the two methods must list identical names.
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
    internal sealed class TerminalsGroup : Entity, ITerminalsGroup, ISerializable 
    {
        public TerminalsGroup(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public bool ServicePrintOvaldeNexit { get; set; }

        public bool AskCashierForMultiCashRegisterPayment { get; set; }

        public Orders.IPriceCategory PriceCategory { get; set; }

        public int MaxCourseNumber { get; set; }

        /// <summary>
        /// Id goes to the Entity base first. GetValue passes each stored value through the
        /// formatter's converter to the requested type before the cast unboxes or downcasts it.
        /// </summary>
        private TerminalsGroup(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            ServicePrintOvaldeNexit = (bool)info.GetValue("ServicePrintOvaldeNexit", typeof(bool));
            AskCashierForMultiCashRegisterPayment = (bool)info.GetValue("AskCashierForMultiCashRegisterPayment", typeof(bool));
            PriceCategory = (Orders.IPriceCategory)info.GetValue("PriceCategory", typeof(Orders.IPriceCategory));
            MaxCourseNumber = (int)info.GetValue("MaxCourseNumber", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("ServicePrintOvaldeNexit", ServicePrintOvaldeNexit);
            info.AddValue("AskCashierForMultiCashRegisterPayment", AskCashierForMultiCashRegisterPayment);
            // PriceCategory is written as a reference into the same graph, and any non-null object
            // behind it must be serializable.
            info.AddValue("PriceCategory", PriceCategory);
            // MaxCourseNumber is written unchanged. No range is enforced on either side, so zero
            // or negative values round-trip as they are.
            info.AddValue("MaxCourseNumber", MaxCourseNumber);
        }
    }
}
