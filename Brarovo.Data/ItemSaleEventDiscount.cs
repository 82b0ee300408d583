/*
 * Holds one discount or surcharge line tied to a sale event: the sale event id and date, the
 * discount event and DiscountType that produced it, the discount and increase sums, the dish
 * amount and combo details. The object is filled through constructors or setters, and only
 * DiscountType rejects null, matching its NotNullField mark.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Хранит информацию о скидках/наценках для события продажи
	/// </summary>
    [DataClass("ItemSaleEventDiscount")]
    public class ItemSaleEventDiscount : CachedEntity
	{
		protected ItemSaleEventDiscount() // для рпц
		{			
		}

		/// <summary>
		/// Full constructor including comboAmount; the other constructor is the same except that
		/// comboAmount stays 0. Neither constructor sets the combo name, id, group or size, which
		/// are filled only through their setters.
		/// </summary>
		public ItemSaleEventDiscount(Guid id,
									Guid itemSaleEventId,
									DateTime itemSaleEventDate,
									Guid discountEventId,
									DiscountType discountType,
									decimal discountSum,
									decimal increaseSum,
									decimal dishAmount,
									bool isDiscount,
									int comboAmount) : base(id)
		{			
			this.itemSaleEventId = itemSaleEventId;
			this.itemSaleEventDate = itemSaleEventDate;
			this.discountEventId = discountEventId;
			this.discountType = discountType;
			this.discountSum = discountSum;
			this.increaseSum = increaseSum;
			this.dishAmount = dishAmount;
			this.isDiscount = isDiscount;
			this.comboAmount = comboAmount;
		}

		public ItemSaleEventDiscount(Guid id,
									Guid itemSaleEventId,
									DateTime itemSaleEventDate,
									Guid discountEventId,
									DiscountType discountType,
									decimal discountSum,
									decimal increaseSum,
									decimal dishAmount,
									bool isDiscount) : base(id)
		{			
			this.itemSaleEventId = itemSaleEventId;
			this.itemSaleEventDate = itemSaleEventDate;
			this.discountEventId = discountEventId;
			this.discountType = discountType;
			this.discountSum = discountSum;
			this.increaseSum = increaseSum;
			this.dishAmount = dishAmount;
			this.isDiscount = isDiscount;
		}

		public Guid ItemSaleEventId
		{
			get { return itemSaleEventId; }
			set { itemSaleEventId = value; }
		}
		
		public DateTime ItemSaleEventDate
		{
			get { return itemSaleEventDate; }
			set { itemSaleEventDate = value; }
		}

		public Guid DiscountEventId
		{
			get { return discountEventId; }
			set { discountEventId = value; }
		}

		/// <summary>
		/// The setter throws ArgumentNullException on null, keeping the NotNullField-marked field
		/// filled; the constructors assign the field directly rather than through this setter.
		/// </summary>
		public DiscountType DiscountType
		{
			get { return discountType; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				discountType = value;
			}
		}

		/// <summary>
		/// DiscountSum and IncreaseSum are plain decimals with no sign or range check.
		/// </summary>
		public decimal DiscountSum
		{
			get { return discountSum; }
			set { discountSum = value; }
		}

		public decimal IncreaseSum
		{
			get { return increaseSum; }
			set { increaseSum = value; }
		}

		public decimal DishAmount
		{
			get { return dishAmount; }
			set { dishAmount = value; }
		}

		/// <summary>
		/// Tells a discount from a surcharge; both DiscountSum and IncreaseSum are stored whatever
		/// this flag holds.
		/// </summary>
		public bool IsDiscount
		{
			get { return isDiscount; }
			set { isDiscount = value; }
		}

		public int ComboAmount
		{
			get { return comboAmount; }
			set { comboAmount = value; }
		}

		/// <summary>
		/// Name of combo from which the dish was ordered.
		/// </summary>
		public string ComboName
		{
			get { return comboName; }
			set { comboName = value; }
		}

		/// <summary>
		/// Id of combo from which the dish was ordered.
		/// </summary>
		public Guid? ComboId
		{
			get { return comboId; }
			set { comboId = value; }
		}

		/// <summary>
		/// Name of combo group containing the dish.
		/// </summary>
		public string ComboGroupName
		{
			get { return comboGroupName; }
			set { comboGroupName = value; }
		}

		/// <summary>
		/// Id of combo group containing the dish.
		/// </summary>
		public Guid? ComboGroupId
		{
			get { return comboGroupId; }
			set { comboGroupId = value; }
		}

		/// <summary>
		/// Size of the combo from which the dish was ordered.
		/// </summary>
		public ProductSize ComboSize
		{
			get { return comboSize; }
			set { comboSize = value; }
		}

		private Guid itemSaleEventId;
		private DateTime itemSaleEventDate;
		private Guid discountEventId;
		
		[NotNullField]
		private DiscountType discountType;
		
		/// <summary>
		/// The three amounts start at 0 like any decimal field and carry HasDefaultValue.
		/// </summary>
		[HasDefaultValue]
		private decimal discountSum;
		
		[HasDefaultValue]
		private decimal increaseSum;
		
		[HasDefaultValue]
		private decimal dishAmount;
		private bool isDiscount;
		/// <summary>
		/// comboAmount has no HasDefaultValue mark, unlike the sums above, and stays 0 when the
		/// nine-argument constructor is used.
		/// </summary>
		private int comboAmount;
		private string comboName;
		private Guid? comboId;
		private string comboGroupName;
		private Guid? comboGroupId;
		private ProductSize comboSize;
	}
}
