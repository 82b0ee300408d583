/*
 * Describes a discount: its type, whether it is applied selectively, and a payment item for
 * payment-based discount types. It round-trips through runtime serialization. GetObjectData stores
 * three keyed values and the private constructor reads the same keys back. A null
 * DiscountPaymentItem is stored and restored as null.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;


namespace IxteMex.Api.V10.Data.Orders
{
	/// <summary>
	/// Данные скидки
	/// </summary>
	[Serializable]
	internal sealed class DiscountItem: IDiscountItem, ISerializable
	{
		public DiscountItem()
		{
		}

		/// <summary>
		/// Тип скидки
		/// </summary>
		public IDiscountType DiscountType { get; set; }

		/// <summary>
		/// Признак адресного применения скидки.
		/// </summary>
		public Boolean IsSelectivelyApplied { get; set; }

		/// <summary>
		/// Если тип скидки <see cref="IDiscountType.PaymentTypeData"/>, информация по оплате для применения скидки этого типа
		/// </summary>
		public IPaymentItem DiscountPaymentItem { get; set; }

		#region serialization

		/// <summary>
		/// Values are looked up by name, so the order of these reads need not match the order of
		/// AddValue calls.
		/// </summary>
		private DiscountItem(SerializationInfo info, StreamingContext context)
		{
			DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
			IsSelectivelyApplied = (Boolean)info.GetValue("IsSelectivelyApplied", typeof(Boolean));
			DiscountPaymentItem = (IPaymentItem)info.GetValue("DiscountPaymentItem", typeof(IPaymentItem));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Rejects a null info before any AddValue call would dereference it.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("DiscountType", DiscountType);
			info.AddValue("IsSelectivelyApplied", IsSelectivelyApplied);
			info.AddValue("DiscountPaymentItem", DiscountPaymentItem);
		}

        #endregion
    }
}
