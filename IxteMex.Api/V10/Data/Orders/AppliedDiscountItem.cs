/*
 * Holds one discount applied to an order: the discount definition, its total sum, how that sum is
 * split by order item id, and a rounding flag. Values are set through properties after the empty
 * constructor. GetObjectData writes them under string keys, and the private constructor reads them
 * back by the same keys.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10.Data.Orders
{
	/// <summary>
	/// Данные примененной скидки
	/// </summary>
	[Serializable]
	internal sealed class AppliedDiscountItem: IAppliedDiscountItem, ISerializable
	{
		public AppliedDiscountItem()
		{
		}

		/// <summary>
		/// Скидка
		/// </summary>
		public IDiscountItem Discount { get; set; }

        /// <summary>
		/// Размер скидки
		/// </summary>
		public Decimal DiscountSum { get; set; }

        /// <summary>
        /// Распределение суммы скидки по блюдам/модификаторам
        /// </summary>
        public IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId { get; set; }
		
		/// <summary>
		/// Флаг округления до целого рубля
		/// </summary>
		public bool IsRounding { get; set; }


		#region serialization

		/// <summary>
		/// The formatter calls this, not user code. A key missing from the stream makes GetValue
		/// throw SerializationException.
		/// </summary>
		private AppliedDiscountItem(SerializationInfo info, StreamingContext context)
		{
			Discount = (IDiscountItem)info.GetValue("Discount", typeof(IDiscountItem));
			DiscountSum = (Decimal)info.GetValue("DiscountSum", typeof(Decimal));
			// The dictionary comes back as whatever concrete type was serialized, and the cast
			// checks only the interface. A null written by GetObjectData comes back as null.
			DiscountSumByOrderItemId = (IReadOnlyDictionary<Guid, decimal>)info.GetValue("DiscountSumByOrderItemId", typeof(IReadOnlyDictionary<Guid, decimal>));
			IsRounding = (Boolean)info.GetValue("IsRounding", typeof(Boolean));
		}

		/// <summary>
		/// LinkDemand requires the immediate caller to hold the SerializationFormatter permission
		/// before it can pull field values out.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Discount", Discount);
			info.AddValue("DiscountSum", DiscountSum);
			info.AddValue("DiscountSumByOrderItemId", DiscountSumByOrderItemId);
			info.AddValue("IsRounding", IsRounding);
		}

        #endregion
    }
}
