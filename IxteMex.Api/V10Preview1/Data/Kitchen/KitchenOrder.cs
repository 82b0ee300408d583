/*
 * Holds a kitchen order (number, table, waiter, cooking items, order type, priority fields,
 * external identifiers, processing status, external data and a revision) as a Guid-keyed entity,
 * and serializes it by hand. GetObjectData writes each property under its own name, and the
 * private constructor reads the same names back after handing "Id" to the base entity. Referenced
 * objects such as the table, waiter and item list are written as object references, so the
 * formatter serializes them as well.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview1.Data.Kitchen
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class KitchenOrder : Api.Data.Entity, IKitchenOrder, ISerializable
    {
        public KitchenOrder(Guid id) : base(id)
        {
        }

        public int Number { get; set; }

        public ITable Table { get; set; }

        public IUser Waiter { get; set; }

        /// <summary>
        /// Items has an internal setter, so only code in this assembly, including the serialization
        /// constructor, can replace the list; callers elsewhere see it as read-only.
        /// </summary>
        public IReadOnlyList<IKitchenOrderCookingItem> Items { get; internal set; }

        public Guid BaseOrderId { get; set; }

        public IOrderType OrderType { get; set; }

        public bool IsTopCookingPriority { get; set; }

        public int CookingPriority { get; set; }

        public string TabName { get; set; }

        public string OriginName { get; set; }

        public string ExternalNumber { get; set; }

        /// <summary>
        /// A null GroupKitchenOrderId is written as a null reference and read back as null, while a
        /// set Guid round-trips unchanged.
        /// </summary>
        public Guid? GroupKitchenOrderId { get; set; }

        public bool IsExternal { get; set; }

        public KitchenOrderProcessingStatus ProcessingStatus { get; set; }

        /// <summary>
        /// Unlike the list properties, ExternalData has a public setter; the dictionary and every
        /// ExternalDataItem in it must be serializable for GetObjectData to succeed.
        /// </summary>
        public IReadOnlyDictionary<string, ExternalDataItem> ExternalData { get; set; }

        public int Revision { get; set; }

        /// <summary>
        /// Each GetValue names the type its property expects. A stream that lacks any of these keys
        /// throws SerializationException, so adding a property means changing both this constructor
        /// and GetObjectData.
        /// </summary>
        private KitchenOrder(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Number = (int)info.GetValue("Number", typeof(int));
            Table = (ITable)info.GetValue("Table", typeof(ITable));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
            Items = (IReadOnlyList<IKitchenOrderCookingItem>)info.GetValue("Items", typeof(IReadOnlyList<IKitchenOrderCookingItem>));
            BaseOrderId = (Guid)info.GetValue("BaseOrderId", typeof(Guid));
            OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
            IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
            CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
            TabName = (string)info.GetValue("TabName", typeof(string));
            OriginName = (string)info.GetValue("OriginName", typeof(string));
            ExternalNumber = (string)info.GetValue("ExternalNumber", typeof(string));
            GroupKitchenOrderId = (Guid?)info.GetValue("GroupKitchenOrderId", typeof(Guid?));
            IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
            ProcessingStatus = (KitchenOrderProcessingStatus)info.GetValue("ProcessingStatus", typeof(KitchenOrderProcessingStatus));
            ExternalData = (IReadOnlyDictionary<string, ExternalDataItem>)info.GetValue("ExternalData", typeof(IReadOnlyDictionary<string, ExternalDataItem>));
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        /// <summary>
        /// The LinkDemand restricts direct callers to code granted the SerializationFormatter
        /// permission under code access security.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("Table", Table);
            info.AddValue("Waiter", Waiter);
            info.AddValue("Items", Items);
            info.AddValue("BaseOrderId", BaseOrderId);
            info.AddValue("OrderType", OrderType);
            info.AddValue("IsTopCookingPriority", IsTopCookingPriority);
            info.AddValue("CookingPriority", CookingPriority);
            info.AddValue("TabName", TabName);
            info.AddValue("OriginName", OriginName);
            info.AddValue("ExternalNumber", ExternalNumber);
            info.AddValue("GroupKitchenOrderId", GroupKitchenOrderId);
            info.AddValue("IsExternal", IsExternal);
            info.AddValue("ProcessingStatus", ProcessingStatus);
            info.AddValue("ExternalData", ExternalData);
            info.AddValue("Revision", Revision);
        }
    }
}
