using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Data.Orders
{
	/// <summary>
	/// Модификатор блюда
	/// </summary>
	[Serializable]
	internal sealed class OrderModifierItem : IxteMex.Api.Data.Entity, IOrderModifierItem, ISerializable, IOrderModifierItemStub
	{
		/// <summary>
		/// The Id is fixed at construction and given to Entity. It is not settable afterwards.
		/// </summary>
		public OrderModifierItem(Guid id):base(id)
		{
		}
		
		/// <summary>
		/// Модификатор блюда (делегат)
		/// </summary>
		public IProduct Product { get; set; }

		/// <summary>
		/// Произвольное название модификатора
		/// </summary>
		[CanBeNull]
		public String ProductCustomName { get; set; }

		/// <summary>
		/// Группа модификатора
		/// </summary>
		[NotNull]
		public IProductGroup ProductGroup { get; set; }

		/// <summary>
		/// Количество модификатора блюда
		/// </summary>
		public Decimal Amount { get; set; }

		/// <summary>
		/// Подлежащее оплате количество
		/// </summary>
		public Decimal PayableAmount { get; set; }

		/// <summary>
		/// Стоимость за единицу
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
        /// установленных на этот модификатор (WPF-0170). 
	    /// </summary>
	    public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

	    /// <summary>
		/// Удален ли данный модификатор
		/// </summary>
		public Boolean Deleted { get; set; }

		/// <summary>
		/// Информация об удалении данного модификатора
		/// </summary>
		public IDeletionMethod DeletionMethod { get; set; }

        /// <summary>
		/// Кухня, на которой изготавливается данный модификатор
		/// </summary>
	    [CanBeNull]
	    public IRestaurantSection Kitchen { get; set; }

		/// <summary>
		/// Выделенный ли данный модификатор
		/// </summary>
		public Boolean IsSeparate { get; set; }

		/// <summary>
		/// Признак того, что модификатор не зависит от количества породившего блюда (для выжимки бокалов)
		/// </summary>
		public bool AmountIndependentOfParentAmount { get; set; }
		
		/// <summary>
		/// Информация о калорийности модификатора блюда
		/// </summary>
		public FoodValue FoodValue { get; set; }

		#region IEditable Properties

		/// <summary>
		/// Коммерческое обозначение
		/// </summary>
		[CanBeNull]
		public String CommodityMark { get; set; }

		/// <summary>
		/// Табачно-алкогольные коды
		/// </summary>
		[CanBeNull]
		public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; internal set; }

		#endregion

		#region serialization

		/// <summary>
		/// The Id is read in the base call so that Entity is built with it. The other twenty keys
		/// follow and must all be present.
		/// </summary>
		private OrderModifierItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductCustomName = (String)info.GetValue("ProductCustomName", typeof(String));
			ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
			// Amount and PayableAmount are stored separately. Neither is recomputed here from the
			// other or from Price.
			Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
			PayableAmount = (Decimal)info.GetValue("PayableAmount", typeof(Decimal));
			Price = (Decimal)info.GetValue("Price", typeof(Decimal));
			IsPricePredefined = (Boolean)info.GetValue("IsPricePredefined", typeof(Boolean));
			Cost = (Decimal)info.GetValue("Cost", typeof(Decimal));
			// ResultSum is taken as it was sent and is not derived from Price, Amount or the
			// discounts on this side.
			ResultSum = (Decimal)info.GetValue("ResultSum", typeof(Decimal));
			// Both VAT values are nullable and travel as they are. A null rate does not make
			// VatSum null here, or the other way round.
			TaxPercent = (Decimal?)info.GetValue("TaxPercent", typeof(Decimal?));
			VatSum = (Decimal?)info.GetValue("VatSum", typeof(Decimal?));
			LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
			// Deleted and DeletionMethod are stored independently, so nothing here enforces that
			// they agree.
			Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
			DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
			IsSeparate = (Boolean)info.GetValue("IsSeparate", typeof(Boolean));
			AmountIndependentOfParentAmount = (Boolean)info.GetValue("AmountIndependentOfParentAmount", typeof(Boolean));
			FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
			CommodityMark = (String)info.GetValue("CommodityMark", typeof(String));
			// The nested list of code lists is read as one object graph. It may be null, and the
			// inner lists must be serializable.
			Codes = (IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>)info.GetValue("Codes", typeof(IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>));
		}

		/// <summary>
		/// LinkDemand for the SerializationFormatter permission applies to the immediate caller
		/// only.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// Id is written first to match the constructor, which needs it before the body runs.
			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("ProductCustomName", ProductCustomName);
			info.AddValue("ProductGroup", ProductGroup);
			info.AddValue("Amount", Amount);
			info.AddValue("PayableAmount", PayableAmount);
			info.AddValue("Price", Price);
			info.AddValue("IsPricePredefined", IsPricePredefined);
			info.AddValue("Cost", Cost);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("VatSum", VatSum);
			info.AddValue("LocalTaxes", LocalTaxes);
			info.AddValue("Deleted", Deleted);
			// Interface-typed values such as DeletionMethod and Kitchen are serialized with their
			// runtime type, which must be serializable.
			info.AddValue("DeletionMethod", DeletionMethod);
			info.AddValue("Kitchen", Kitchen);
			info.AddValue("IsSeparate", IsSeparate);
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("FoodValue", FoodValue);
			info.AddValue("CommodityMark", CommodityMark);
			// Every property of the class is written, including the editable ones, so the copy on
			// the receiving side is complete.
			info.AddValue("Codes", Codes);
		}

		#endregion

		#region IEntity

		/// <summary>
		/// The explicit implementation returns the Entity Id, the same value that is written under
		/// the "Id" key.
		/// </summary>
		Guid IEntity.Id => Id;

        #endregion
    }
}
