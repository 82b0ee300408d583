using Brarovo.Common;
using Brarovo.Common.Expressions;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Editors.Annotations;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
	/// <summary>
	/// Card-based authorization data; every field may be null.
	/// </summary>
	[DataClass("AuthCardInfo")]
	public class AuthCardInfo
	{
		private Guid? userId;
		private string hash;
		private string pin;

		protected AuthCardInfo()
		{
		}

		public AuthCardInfo(Guid? userId, string hash, string pin)
		{
			this.userId = userId;
			this.hash = hash;
			this.pin = pin;
		}

		public Guid? UserId
		{
			get { return userId; }
			set { userId = value; }
		}

		public string Hash
		{
			get { return hash; }
			set { hash = value; }
		}

		public string Pin
		{
			get { return pin; }
			set { pin = value; }
		}
	}

	[DataClass("AuthData")]
	public class AuthData
	{
		private User user;
		private Card card;

		protected AuthData()
		{
		}

		public AuthData(User user, Card card)
		{
			this.user = user;
			this.card = card;
		}

		public User User
		{
			get { return user; }
			set { user = value; }
		}

		public Card Card
		{
			get { return card; }
			set { card = value; }
		}
	}

	// A repeat of Card in Brarovo.Data/Card.cs, which is built: that copy also has the
	// SlipText its callers read, so this one stays out of the build.
#if REPEAT_OF_008_CARD
	/// <summary>
	/// Wraps the card's slip string only; the string itself is not validated.
	/// </summary>
	[DataClass("Card")]
	public class Card
	{
		private string slip;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public Card()
		{
		}

		public Card(string slip)
		{
			this.slip = slip;
		}

		public string Slip
		{
			get { return slip; }
			set { slip = value; }
		}
	}
#endif

	/// <summary>
	/// A discount card bound to a Card, which the setter keeps non-null once assigned.
	/// </summary>
	[RootEntity]
	[DataClass("DiscountCard")]
	public class DiscountCard : LocalizableNamePersistedEntity
	{
		private DiscountCardType type;
		[NotNullField]
		private Card card;
		private ClientPriceCategory priceCategory;

		protected DiscountCard()
		{
		}

		/// <summary>
		/// The card is stored without a null check; only later assignments through Card are
		/// checked.
		/// </summary>
		public DiscountCard(Guid id, LocalizableValue name, Card card) : base(id, name)
		{
			this.card = card;
		}

		public DiscountCardType Type
		{
			get { return type; }
			set { type = value; }
		}

		public Card Card
		{
			get { return card; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				card = value;
			}
		}

		public ClientPriceCategory PriceCategory
		{
			get { return priceCategory; }
			set { priceCategory = value; }
		}
	}

	/// <summary>
	/// Enum-style set of card modes; Parse accepts only PERCENT, FLEXIBLE_SUM and FIXED_SUM,
	/// matched exactly.
	/// </summary>
	[DataClass("DiscountCardMode")]
	[EnumClass]
	public class DiscountCardMode : LocalizableName<DiscountCardMode>
	{
		public static readonly DiscountCardMode PERCENT = new DiscountCardMode("PERCENT");

		public static readonly DiscountCardMode FLEXIBLE_SUM = new DiscountCardMode("FLEXIBLE_SUM");

		public static readonly DiscountCardMode FIXED_SUM = new DiscountCardMode("FIXED_SUM");


		private readonly string __value;
		private readonly string __nameResId;

		/// <summary>
		/// The resource key is built as a prefix plus the value, for example
		/// DISCOUNTCARDMODE_NAME_PERCENT.
		/// </summary>
		private DiscountCardMode(string __value)
		{
			this.__value = __value;
			__nameResId = "DISCOUNTCARDMODE_NAME_" + __value;
		}

		public static DiscountCardMode Parse(string value)
		{
			switch (value)
			{
				case "PERCENT":
					return PERCENT;
				case "FLEXIBLE_SUM":
					return FLEXIBLE_SUM;
				case "FIXED_SUM":
					return FIXED_SUM;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DiscountCardMode[] VALUES
		{
			get { return new DiscountCardMode[]{ PERCENT, FLEXIBLE_SUM, FIXED_SUM }; }
		}

		public string _Value
		{
			get { return __value; }
		}
		
		public override string NameResId
		{
			get { return __nameResId; }
		}
	}

	/// <summary>
	/// Card discount settings; Mode and Comment are non-null through the setters, but the RPC
	/// constructor leaves both null.
	/// </summary>
	[DataClass("DiscountCardType")]
	public class DiscountCardType : DiscountType
	{
		/// <summary>
		/// Nullable, yet defaults to 0, so null appears only when set explicitly.
		/// </summary>
		[HasDefaultValue]
		private decimal? percent = 0;
		[NotNullField]
		private LocalizableValue comment;
		/// <summary>
		/// Defaults to 4; no range is enforced here.
		/// </summary>
		[HasDefaultValue]
		private int numOfPrintedDigits = 4;
		[HasDefaultValue]
		private bool isCategorisedDiscount;
		[HasDefaultValue]
		private bool printDetailedInPrecheque = true;
		/// <summary>
		/// Always present and never reassigned; entries map a category to its percent, one per
		/// category.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<ProductCategory, decimal> categoryToPercent = new Dictionary<ProductCategory, decimal>();
		/// <summary>
		/// Nullable; null means no priority given, which differs from 0.
		/// </summary>
		private int? applicationPriority;
		[HasDefaultValue]
		private bool canBeAppliedSelectively;
		private decimal? minOrderSum;
		[NotNullField]
		private DiscountCardMode mode;
		/// <summary>
		/// Like Percent, this defaults to 0 and becomes null only when assigned null.
		/// </summary>
		[HasDefaultValue]
		private decimal? sum = 0;
		[HasDefaultValue]
		private bool isBraratroCard51Discount;
		/// <summary>
		/// For a flexible sum card: true when the entered sum is a discount, false when it is an increase.
		/// </summary>
		[HasDefaultValue]
		private bool isDiscount = true;

		public bool IsDiscount
		{
			get { return isDiscount; }
			set { isDiscount = value; }
		}

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public DiscountCardType()
		{
		}

		public DiscountCardType(Guid id, LocalizableValue name, LocalizableValue shortName, bool isConformationRequired, DiscountRights rights, bool applyOnlyInPeriod, DiscountPeriod discountPeriod, bool activated, LocalizableValue comment, DiscountCardMode mode) : base(id, name, shortName, isConformationRequired, rights, applyOnlyInPeriod, discountPeriod, activated)
		{
			this.comment = comment;
			this.mode = mode;
		}

		public DiscountCardType(Guid id, LocalizableValue name, LocalizableValue shortName, LocalizableValue comment, DiscountCardMode mode) : base(id, name, shortName)
		{
			this.comment = comment;
			this.mode = mode;
		}

		public decimal? Percent
		{
			get { return percent; }
			set { percent = value; }
		}

		public LocalizableValue Comment
		{
			get { return comment; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				comment = value;
			}
		}

		public int NumOfPrintedDigits
		{
			get { return numOfPrintedDigits; }
			set { numOfPrintedDigits = value; }
		}

		public bool IsCategorisedDiscount
		{
			get { return isCategorisedDiscount; }
			set { isCategorisedDiscount = value; }
		}

		public bool PrintDetailedInPrecheque
		{
			get { return printDetailedInPrecheque; }
			set { printDetailedInPrecheque = value; }
		}

		public Dictionary<ProductCategory, decimal> CategoryToPercent
		{
			get { return categoryToPercent; }
		}

		public int? ApplicationPriority
		{
			get { return applicationPriority; }
			set { applicationPriority = value; }
		}

		public bool CanBeAppliedSelectively
		{
			get { return canBeAppliedSelectively; }
			set { canBeAppliedSelectively = value; }
		}

		public decimal? MinOrderSum
		{
			get { return minOrderSum; }
			set { minOrderSum = value; }
		}

		public DiscountCardMode Mode
		{
			get { return mode; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				mode = value;
			}
		}

		public decimal? Sum
		{
			get { return sum; }
			set { sum = value; }
		}

		public bool IsBraratroCard51Discount
		{
			get { return isBraratroCard51Discount; }
			set { isBraratroCard51Discount = value; }
		}
	}
}
