/*
 * Represents one payment with its sum, optional bounds, status, type and several flags, and
 * serializes it through ISerializable. GetObjectData writes the Id and eleven properties under
 * string keys. The private constructor gives the Id to the Entity base and reads the rest back
 * under the same keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.V6;
#region Using directives

using System;
using JetBrains.Annotations;
using IxteMex.Api.Data;
using IxteMex.Api.V6.Data.Organization;
using IxteMex.Api.V6.Data.Orders;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;

#endregion

namespace IxteMex.Api.V6.Data.Payments
{
    [Serializable]
    internal sealed class PaymentItem : Entity, IPaymentItem, ISerializable, IPaymentItemStub
    {
		public PaymentItem(Guid id)
			: base(id)
        {
        }

        public decimal Sum { get; set; }

        /// <summary>
        /// Null means no bound; the code here does not check that Sum falls between MinSum and
        /// MaxSum.
        /// </summary>
        public decimal? MinSum { get; set; }

        public decimal? MaxSum { get; set; }

        public PaymentStatus Status { get; set; }

        /// <summary>
        /// May hold any object; for serialization to succeed, its runtime type must itself be
        /// serializable.
        /// </summary>
        [CanBeNull]
        public object AdditionalData { get; set; }

        public IPaymentType Type { get; set; }

        public bool IsPreliminary { get; set; }

        public bool IsExternal { get; set; }

        public bool IsProcessedExternally { get; set; }

        public bool IsPrepay { get; set; }

        /// <summary>
        /// May be null, and a null value round-trips as null.
        /// </summary>
        [CanBeNull]
        public IPointOfSale PointOfSale { get; set; }

        private PaymentItem(SerializationInfo info, StreamingContext context)
            : base(((Guid)(info.GetValue("Id", typeof(Guid)))))
        {
            Sum = (decimal)info.GetValue("Sum", typeof(decimal));
            // Read with typeof(decimal?) so a stored null bound comes back as null.
            MinSum = (decimal?)info.GetValue("MinSum", typeof(decimal?));
            MaxSum = (decimal?)info.GetValue("MaxSum", typeof(decimal?));
            Status = (PaymentStatus)info.GetValue("Status", typeof(PaymentStatus));
            // Read as object, so the value returns with whatever runtime type was stored and
            // callers must cast it themselves.
            AdditionalData = info.GetValue("AdditionalData", typeof(object));
            Type = (IPaymentType)info.GetValue("Type", typeof(IPaymentType));
            IsPreliminary = (bool)info.GetValue("IsPreliminary", typeof(bool));
            IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
            IsProcessedExternally = (bool)info.GetValue("IsProcessedExternally", typeof(bool));
            IsPrepay = (bool)info.GetValue("IsPrepay", typeof(bool));
            PointOfSale = (IPointOfSale)info.GetValue("PointOfSale", typeof(IPointOfSale));
        }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Sum", Sum);
			info.AddValue("MinSum", MinSum);
			info.AddValue("MaxSum", MaxSum);
			info.AddValue("Status", Status);
			info.AddValue("AdditionalData", AdditionalData);
			info.AddValue("Type", Type);
			info.AddValue("IsPreliminary", IsPreliminary);
			info.AddValue("IsExternal", IsExternal);
			info.AddValue("IsProcessedExternally", IsProcessedExternally);
			info.AddValue("IsPrepay", IsPrepay);
			info.AddValue("PointOfSale", PointOfSale);
		}
    }
}
