/*
 * Represents one component of a compound order item: the product or a custom name, price, cost,
 * resulting sum, optional tax percent, its own modifiers and its food value. Like the other order
 * entities, it takes its identity from a Guid held by Entity. GetObjectData writes that Id and
 * every property by name, and the private constructor reads Id first so the base can be built.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
	sealed class OrderCompoundItemComponent : IxteMex.Api.Data.Entity, IOrderCompoundItemComponent, ISerializable, IEntity, IOrderCompoundItemComponentStub
	{
        public OrderCompoundItemComponent(Guid id) : base(id)
		{
		}

		public IProduct Product { get; set; }

		public string ProductCustomName { get; set; }

        public decimal Price { get; set; }

        public bool IsPricePredefined { get; set; }

		public decimal Cost { get; set; }

		public decimal ResultSum { get; set; }

        /// <summary>
        /// Nullable, so an absent tax percent is kept as null rather than zero and round-trips that
        /// way.
        /// </summary>
        public decimal? TaxPercent { get; set; }

        /// <summary>
        /// Can be assigned only inside this assembly or by deserialization. It holds this
        /// component's modifiers as order modifier items.
        /// </summary>
        public IReadOnlyList<IOrderModifierItem> Modifiers { get; internal set; }

        public FoodValue FoodValue { get; set; }


        private OrderCompoundItemComponent(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
        {
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
			Modifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IOrderModifierItem>));
			// The stored value must be of type FoodValue for this cast to succeed.
			FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
        }

        // Реализация ISerializable.
        #region Implementation of ISerializable

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Id is written first and read in the constructor's base call. Every other key can
            // appear in any order.
            info.AddValue("Id", Id);

			info.AddValue("Product", Product);
			info.AddValue("ProductCustomName", ProductCustomName);
			info.AddValue("Price", Price);
			info.AddValue("IsPricePredefined", IsPricePredefined);
			info.AddValue("Cost", Cost);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("Modifiers", Modifiers);
			info.AddValue("FoodValue", FoodValue);
		}

		#endregion

        // Реализация IEntity.
		#region Implementation of IEntity

		Guid IEntity.Id => Id;

        #endregion
    }
}
