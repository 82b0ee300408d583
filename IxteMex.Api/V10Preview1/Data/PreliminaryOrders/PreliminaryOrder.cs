/*
 * Holds a preliminary order (creation time, number, origin name and its product items) as a
 * Guid-keyed entity, and serializes it by hand. GetObjectData writes the Id and each property
 * under its own name, and the private constructor reads them back after passing the Id to the base
 * entity. The Products list is written as one object, so each product item then serializes its own
 * dish, amount, size and modifiers.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V10Preview1.Data.PreliminaryOrders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class PreliminaryOrder : Api.Data.Entity, IPreliminaryOrder, ISerializable
    {
        public PreliminaryOrder(Guid id) : base(id)
        {
        }

        public DateTime CreateTime { get; set; }

        public string Number { get; set; }

        public string OriginName { get; set; }

        public IReadOnlyList<IPreliminaryOrderProductItem> Products { get; internal set; }

        private PreliminaryOrder(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // CreateTime is a non-nullable DateTime, so the stream must hold a value under this
            // key; a null value there fails the unboxing cast.
            CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
            Number = (string)info.GetValue("Number", typeof(string));
            OriginName = (string)info.GetValue("OriginName", typeof(string));
            Products = (IReadOnlyList<IPreliminaryOrderProductItem>)info.GetValue("Products", typeof(IReadOnlyList<IPreliminaryOrderProductItem>));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("CreateTime", CreateTime);
            info.AddValue("Number", Number);
            info.AddValue("OriginName", OriginName);
            info.AddValue("Products", Products);
        }
    }
}
