using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Attributes;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Data.Orders
{
	/// <summary>
	/// Составляющий элемент ресторанного блюда
	/// </summary>
	[Serializable]
	internal sealed class OrderCompoundItemComponent : IxteMex.Api.Data.Entity, IOrderCompoundItemComponent, ISerializable, IOrderCompoundItemComponentStub
	{
		public OrderCompoundItemComponent(Guid id):base(id)
		{
		}

		/// <summary>
		/// Компонент блюда
		/// </summary>
        [NotNull]
		public IProduct Product { get; set; }

		/// <summary>
		/// Произвольное название блюда
		/// </summary>
		[CanBeNull]
		public String ProductCustomName { get; set; }

		/// <summary>
		/// Зафиксированная стоимость
		/// </summary>
		public Decimal Price { get; set; }
		
		/// <summary>
		/// Признак фиксированной цены
		/// </summary>
		public Boolean IsPricePredefined { get; set; }

	    /// <summary>
	    /// Себестоимость в рублях
	    /// </summary>
	    public Decimal Cost { get; set; }

	    /// <summary>
		/// Результирующая сумма с учетом всех скидок включая акционные.
		/// </summary>
        public Decimal ResultSum { get; set; }

		/// <summary>
		/// Ставка налога на добавленную стоимость
		/// </summary>
		public Decimal? TaxPercent { get; set; }

		/// <summary>
		/// Сумма налога на добавленную стоимость.
		/// Включая акцизный налог (внутр). 
		/// Может вычисляться из <see cref="TaxPercent"/>.
		/// </summary>
		public Decimal? VatSum { get; set; }

        /// <summary>
        /// Списоск локальных(ресторанных) налогов,
        /// установленных на это блюдо (WPF-0170). 
	    /// </summary>
	    public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

	    /// <summary>
		/// Модификаторы блюда. 
		/// </summary>
        [NotNull]
		public IReadOnlyList<IOrderModifierItem> Modifiers { get; internal set; }
		
		/// <summary>
		/// Информация о калорийности блюда в составе ресторанного блюда. Исключает учет количества по модификаторам. 
		/// </summary>
		public FoodValue FoodValue { get; set; }

		#region serialization

		/// <summary>
		/// Used only by the formatter. The Id is read inside the base call because Entity takes it
		/// in its constructor, so it is set before any property below.
		/// </summary>
		private OrderCompoundItemComponent(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Every key read here must match a key written in GetObjectData. GetValue throws
			// SerializationException for a missing key, so renaming or dropping a key breaks
			// reading data written under the old name.
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductCustomName = (String)info.GetValue("ProductCustomName", typeof(String));
			Price = (Decimal)info.GetValue("Price", typeof(Decimal));
			IsPricePredefined = (Boolean)info.GetValue("IsPricePredefined", typeof(Boolean));
			Cost = (Decimal)info.GetValue("Cost", typeof(Decimal));
			ResultSum = (Decimal)info.GetValue("ResultSum", typeof(Decimal));
			// A null value comes back as a null reference, and casting that to Decimal? gives
			// null. Only the cast to a non-nullable type would fail.
			TaxPercent = (Decimal?)info.GetValue("TaxPercent", typeof(Decimal?));
			VatSum = (Decimal?)info.GetValue("VatSum", typeof(Decimal?));
			// The list object written by the other process is restored as it was sent, and it may
			// be null.
			LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
			Modifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IOrderModifierItem>));
			FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
		}

		/// <summary>
		/// LinkDemand requires the direct caller to hold the SerializationFormatter permission, so
		/// only code trusted to serialize can pull out the raw field values.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info is rejected before any AddValue call, so the info is never left
			// half-filled.
			if (info == null)
				throw new ArgumentNullException("info");

			// The Id is written first because the deserialization constructor reads it in the base
			// call. Any property added here must also be read back there under the same key.
			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("ProductCustomName", ProductCustomName);
			info.AddValue("Price", Price);
			info.AddValue("IsPricePredefined", IsPricePredefined);
			info.AddValue("Cost", Cost);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("VatSum", VatSum);
			info.AddValue("LocalTaxes", LocalTaxes);
			info.AddValue("Modifiers", Modifiers);
			info.AddValue("FoodValue", FoodValue);
		}

		#endregion

		#region IEntity

		/// <summary>
		/// The explicit implementation returns the same Id that is stored, so callers using the
		/// interface see exactly the serialized value.
		/// </summary>
		Guid IEntity.Id => Id;

        #endregion
    }
}
