/*
 * Defines the stored shape of fiscal cash registers, power devices and printers, plus the value
 * objects a cash register owns: payment-type mappings, fiscal payment and tax items, tax-category
 * mappings and settlement places. The types only hold state. The only logic is the null checks in
 * some setters and the derived IsOfdVersionHigher10 flag. A CashRegister keeps its collections in
 * getter-only lists that callers edit in place. Runtime information can sit on the register itself
 * or in a separate cached CashRegisterRuntimeInfoContainer. Field initializers set the defaults,
 * so every constructor starts from the same values.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Cached entity that pairs a runtime-info snapshot with an optional device id under its own
	/// entity id. The three-argument constructor fills both fields. The id-only constructor leaves
	/// DeviceId and RuntimeInfo null until the setters assign them.
	/// </summary>
	[DataClass("CashRegisterRuntimeInfoContainer")]
	public class CashRegisterRuntimeInfoContainer : CachedEntity
	{
		private Guid? deviceId;

		public Guid? DeviceId
		{
			get { return deviceId; }
			set { deviceId = value; }
		}

		private CashRegisterRuntimeInfo runtimeInfo;

		public CashRegisterRuntimeInfo RuntimeInfo
		{
			get { return runtimeInfo; }
			set { runtimeInfo = value; }
		}

		protected CashRegisterRuntimeInfoContainer()
		{
		}

		public CashRegisterRuntimeInfoContainer(Guid id, Guid? deviceId, CashRegisterRuntimeInfo runtimeInfo)
			: base(id)
		{
			this.deviceId = deviceId;
			this.runtimeInfo = runtimeInfo;
		}

		public CashRegisterRuntimeInfoContainer(Guid id)
			: base(id)
		{
		}
	}

	/// <summary>
	/// Root entity for a fiscal cash register attached to an agent through AgentDevice. Besides its
	/// scalar print and drawer flags, it owns drawer holders, payment and tax mappings and two
	/// settlement places. No setter here checks these values against each other.
	/// </summary>
	[RootEntity]
	[DataClass("CashRegister")]
	public class CashRegister : AgentDevice, IPrinterDevice, ICashDrawerCommonTask
	{
		private int number;

		public int Number
		{
			get { return number; }
			set { number = value; }
		}

		private int charCount;

		public int CharCount
		{
			get { return charCount; }
			set { charCount = value; }
		}

		private string serialNumber;

		// for internal technical use only
		public string SerialNumber
		{
			get { return serialNumber; }
			set { serialNumber = value; }
		}

		private CashRegisterConnectingStatus status;

		public CashRegisterConnectingStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		private string externalDeviceDescription;

		// for internal technical use only
		public string ExternalDeviceDescription
		{
			get { return externalDeviceDescription; }
			set { externalDeviceDescription = value; }
		}

		/// <summary>
		/// Starts true on every new instance, because the initializer runs before either
		/// constructor body and neither constructor assigns it.
		/// </summary>
		[HasDefaultValue]
		private bool fullCheque = true;

		public bool FullCheque
		{
			get { return fullCheque; }
			set { fullCheque = value; }
		}

		/// <summary>
		/// Only data-context should change the default with "" value, because it's setting default value from database
		/// </summary>
		[HasDefaultValue]
		private string ofdProtocolVersion = "";

		/// <summary>
		/// Plain setter with no validation. IsOfdVersionHigher10 reads the field on each access, so
		/// a new value changes that flag at once. The comparison is exact and ordinal: "1.1" gives
		/// true, while "1.10" or " 1.1" give false.
		/// </summary>
		public string OfdProtocolVersion
		{
			get { return ofdProtocolVersion; }
			set { ofdProtocolVersion = value; }
		}

		/// <summary>
		/// OFD protocol 1.05 or later (as the cash server's register tells it).
		/// </summary>
		public bool IsOfdVersionHigher10 => ofdProtocolVersion == "1.05" || ofdProtocolVersion == "1.1" || ofdProtocolVersion == "1.2";

		/// <summary>
		/// The entities' local id (localId in their stored form), -1 while the register has none.
		/// </summary>
		[HasDefaultValue]
		private int localId = -1;

		/// <summary>
		/// Neither constructor assigns this, so a register built by either one reports -1 until
		/// LocalId is set.
		/// </summary>
		public int LocalId
		{
			get { return localId; }
			set { localId = value; }
		}

		/// <summary>
		/// printNds and checkCashDrawer start false by the language default. printChange and
		/// printOrderNumber start true through their initializers.
		/// </summary>
		[HasDefaultValue]
		private bool printNds;

		public bool PrintNds
		{
			get { return printNds; }
			set { printNds = value; }
		}

		[HasDefaultValue]
		private bool checkCashDrawer;

		public bool CheckCashDrawer
		{
			get { return checkCashDrawer; }
			set { checkCashDrawer = value; }
		}

		[HasDefaultValue]
		private bool printChange = true;

		public bool PrintChange
		{
			get { return printChange; }
			set { printChange = value; }
		}

		/// <summary>
		/// The setter below throws ArgumentNullException for null instead of storing it, so the
		/// setup can be replaced with another instance but not cleared.
		/// </summary>
		[NotNullField]
		private CashRegisterCloseEncashmentSetup closeEncashmentSetup;

		public CashRegisterCloseEncashmentSetup CloseEncashmentSetup
		{
			get { return closeEncashmentSetup; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				closeEncashmentSetup = value;
			}
		}

		/// <summary>
		/// Null means no book cash value. Only the long constructor takes one; the short
		/// constructor leaves it null.
		/// </summary>
		private decimal? bookCash;

		public decimal? BookCash
		{
			get { return bookCash; }
			set { bookCash = value; }
		}

		[HasDefaultValue]
		private bool printOrderNumber = true;

		public bool PrintOrderNumber
		{
			get { return printOrderNumber; }
			set { printOrderNumber = value; }
		}

		#region Customer Display

		/// <summary>
		/// UseCustomerDisplay and CustomerDisplaySettings are stored independently. Turning the
		/// flag on does not create settings, and the settings field stays null until assigned.
		/// </summary>
		[HasDefaultValue]
		private bool useCustomerDisplay;

		public bool UseCustomerDisplay
		{
			get { return useCustomerDisplay; }
			set { useCustomerDisplay = value; }
		}

		private InternalCustomerDisplaySettings customerDisplaySettings;

		public InternalCustomerDisplaySettings CustomerDisplaySettings
		{
			get { return customerDisplaySettings; }
			set { customerDisplaySettings = value; }
		}

		#endregion

		#region Cash Drawers

		/// <summary>
		/// Readonly and exposed only through a getter, so callers add or remove drawer holders in
		/// place on the one list created here. The list starts empty and cannot be swapped for
		/// another instance.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly List<CashDrawerHolder> cashDrawers = new List<CashDrawerHolder>();

		public List<CashDrawerHolder> CashDrawers
		{
			get { return cashDrawers; }
		}

		#endregion

		#region Fiscal Printing

		/// <summary>
		/// Same getter-only pattern as CashDrawers. It is a plain List, so nothing here stops two
		/// mappings for the same payment type.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly List<PaymentTypeToRegisterIdMapping> paymentTypeToRegisterIdMappings =
			new List<PaymentTypeToRegisterIdMapping>();

		public List<PaymentTypeToRegisterIdMapping> PaymentTypeToRegisterIdMappings
		{
			get { return paymentTypeToRegisterIdMappings; }
		}

		/// <summary>
		/// Kept apart from the mapping list above; nothing in this class links entries of the two
		/// lists by RegisterId.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly List<FiscalRegisterPaymentTypeInfo> fiscalRegisterPaymentTypeInfo =
			new List<FiscalRegisterPaymentTypeInfo>();

		public List<FiscalRegisterPaymentTypeInfo> FiscalRegisterPaymentTypeInfo
		{
			get { return fiscalRegisterPaymentTypeInfo; }
		}

		/// <summary>
		/// Each entry points at a FiscalRegisterTaxItem, but the class does not check that it is
		/// one of the instances in TaxItems.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly List<TaxCategoryToTaxItemMapping> taxCategoryToTaxItemMapping =
			new List<TaxCategoryToTaxItemMapping>();

		public List<TaxCategoryToTaxItemMapping> TaxCategoryToTaxItemMapping
		{
			get { return taxCategoryToTaxItemMapping; }
		}

		[NotNullField]
		[HasDefaultValue]
		private readonly List<FiscalRegisterTaxItem> taxItems = new List<FiscalRegisterTaxItem>();

		public List<FiscalRegisterTaxItem> TaxItems
		{
			get { return taxItems; }
		}

		#endregion

		#region Settlement place

		/// <summary>
		/// Both settlement places may be null. If the same SettlementPlace instance is assigned to
		/// both, a change made through one property shows through the other.
		/// </summary>
		private SettlementPlace commonSettlementPlace;

		public SettlementPlace CommonSettlementPlace
		{
			get { return commonSettlementPlace; }
			set { commonSettlementPlace = value; }
		}

		private SettlementPlace deliveryByCourierSettlementPlace;

		public SettlementPlace DeliveryByCourierSettlementPlace
		{
			get { return deliveryByCourierSettlementPlace; }
			set { deliveryByCourierSettlementPlace = value; }
		}

		#endregion

		/// <summary>
		/// Held separately from CashRegisterRuntimeInfoContainer.RuntimeInfo; nothing here keeps
		/// the two in step.
		/// </summary>
		private CashRegisterRuntimeInfo runtimeInfo;

		public CashRegisterRuntimeInfo RuntimeInfo
		{
			get { return runtimeInfo; }
			set { runtimeInfo = value; }
		}

		[Obsolete(
			"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only."
			)]
		public CashRegister()
		{
		}

		/// <summary>
		/// Passes id, name, agent and driver to AgentDevice and stores number, char count, status,
		/// close-encashment setup and book cash. Every other field keeps its initializer, for
		/// example LocalId -1, FullCheque true and empty lists.
		/// </summary>
		public CashRegister(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver, int number, int charCount,
			CashRegisterConnectingStatus status, CashRegisterCloseEncashmentSetup closeEncashmentSetup, decimal? bookCash)
			: base(id, name, agentId, driver)
		{
			this.number = number;
			this.charCount = charCount;
			this.status = status;
			this.closeEncashmentSetup = closeEncashmentSetup;
			this.bookCash = bookCash;
		}

		/// <summary>
		/// Short form: Number and CharCount stay 0 and BookCash stays null. Only the status and the
		/// close-encashment setup are set here.
		/// </summary>
		public CashRegister(Guid id, LocalizableValue name, CashRegisterConnectingStatus status,
			CashRegisterCloseEncashmentSetup closeEncashmentSetup) : base(id, name)
		{
			this.status = status;
			this.closeEncashmentSetup = closeEncashmentSetup;
		}
	}

	/// <summary>
	/// Agent device whose only own state is a mapping from tables to channel numbers.
	/// </summary>
	[RootEntity]
	[DataClass("PowerDevice")]
	public class PowerDevice : AgentDevice
	{
		/// <summary>
		/// Map of Table to channel number.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<Table, int> tableChannelMap = new Dictionary<Table, int>();

		/// <summary>
		/// Getter-only dictionary edited in place. Keys follow Table's equality: Add with a table
		/// already present throws ArgumentException, while assigning through the indexer replaces
		/// its channel. Values are not unique, so two tables may map to the same channel number.
		/// </summary>
		public Dictionary<Table, int> TableChannelMap
		{
			get { return tableChannelMap; }
		}

		protected PowerDevice()
		{
		}

		public PowerDevice(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver) : base(id, name, agentId, driver)
		{
		}

		public PowerDevice(Guid id, LocalizableValue name)
			: base(id, name)
		{
		}
	}

	public partial class PowerDeviceDriver : AgentDriver
	{
	}

	/// <summary>
	/// Agent device with no state of its own. It differs from PowerDevice by declaring
	/// IPrinterDevice, which CashRegister also declares.
	/// </summary>
	[RootEntity]
	[DataClass("PrinterDevice")]
	public class PrinterDevice : AgentDevice, IPrinterDevice
	{
		protected PrinterDevice()
		{
		}

		public PrinterDevice(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver) : base(id, name, agentId, driver)
		{
		}

		public PrinterDevice(Guid id, LocalizableValue name)
			: base(id, name)
		{
		}
	}

	/// <summary>
	/// Links a PaymentType to a register id and name. Both strings start from their initializers
	/// and IsDefaultNonCash starts true.
	/// </summary>
	[DataClass("PaymentTypeToRegisterIdMapping")]
	public class PaymentTypeToRegisterIdMapping
	{
		private PaymentType paymentType;

		public PaymentType PaymentType
		{
			get { return paymentType; }
			set { paymentType = value; }
		}

		[HasDefaultValue]
		private string registerId = "";

		public string RegisterId
		{
			get { return registerId; }
			set { registerId = value; }
		}

		[HasDefaultValue] 
		private bool isDefaultNonCash = true;

		public bool IsDefaultNonCash
		{
			get { return isDefaultNonCash; }
			set { isDefaultNonCash = value; }
		}

		[HasDefaultValue]
		private string registerName = "";

		public string RegisterName
		{
			get { return registerName; }
			set { registerName = value; }
		}

		public PaymentTypeToRegisterIdMapping()
		{
		}

		/// <summary>
		/// Sets only the payment type. Register id, register name and the non-cash flag keep their
		/// initial values.
		/// </summary>
		public PaymentTypeToRegisterIdMapping(PaymentType paymentType)
		{
			this.paymentType = paymentType;
		}
	}

	/// <summary>
	/// Register-side payment description with no PaymentType link, unlike
	/// PaymentTypeToRegisterIdMapping. CanConfigureDescription starts false.
	/// </summary>
	[DataClass("FiscalRegisterPaymentTypeInfo")]
	public class FiscalRegisterPaymentTypeInfo
	{
		[HasDefaultValue]
		private string registerId = "";

		public string RegisterId
		{
			get { return registerId; }
			set { registerId = value; }
		}

		[HasDefaultValue]
		private string registerName = "";

		public string RegisterName
		{
			get { return registerName; }
			set { registerName = value; }
		}

		[HasDefaultValue]
		private bool canConfigureDescription;

		public bool CanConfigureDescription
		{
			get { return canConfigureDescription; }
			set { canConfigureDescription = value; }
		}
	}

	/// <summary>
	/// Maps an optional tax category id and a percent to a FiscalRegisterTaxItem. TaxPercent here
	/// is stored apart from TaxItem.TaxPercent, and nothing keeps the two equal.
	/// </summary>
	[DataClass("TaxCategoryToTaxItemMapping")]
	public class TaxCategoryToTaxItemMapping
	{
		private Guid? taxCategoryId;

		public Guid? TaxCategoryId
		{
			get { return taxCategoryId; }
			set { taxCategoryId = value; }
		}

		[HasDefaultValue]
		private decimal taxPercent;

		public decimal TaxPercent
		{
			get { return taxPercent; }
			set { taxPercent = value; }
		}

		/// <summary>
		/// The setter throws ArgumentNullException on null, so a mapping edited through the
		/// property keeps an item.
		/// </summary>
		[NotNullField]
		private FiscalRegisterTaxItem taxItem;

		public FiscalRegisterTaxItem TaxItem
		{
			get { return taxItem; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				taxItem = value;
			}
		}

		protected TaxCategoryToTaxItemMapping()
		{
		}

		public TaxCategoryToTaxItemMapping(Guid? taxCategoryId, decimal taxPercent, FiscalRegisterTaxItem taxItem)
		{
			this.taxCategoryId = taxCategoryId;
			this.taxPercent = taxPercent;
			this.taxItem = taxItem;
		}

		/// <summary>
		/// Leaves TaxCategoryId null, so the entry carries only a percent and an item.
		/// </summary>
		public TaxCategoryToTaxItemMapping(decimal taxPercent, FiscalRegisterTaxItem taxItem)
		{
			this.taxPercent = taxPercent;
			this.taxItem = taxItem;
		}
	}

	/// <summary>
	/// Payment item whose two strings start from initializers and whose setters throw
	/// ArgumentNullException on null.
	/// </summary>
	[DataClass("FiscalRegisterPaymentItem")]
	public class FiscalRegisterPaymentItem
	{
		[NotNullField]
		[HasDefaultValue]
		private string paymentId = "";

		public string PaymentId
		{
			get { return paymentId; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				paymentId = value;
			}
		}

		[NotNullField]
		[HasDefaultValue]
		private string paymentName = "";

		public string PaymentName
		{
			get { return paymentName; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				paymentName = value;
			}
		}
	}

	/// <summary>
	/// Tax item referenced by TaxCategoryToTaxItemMapping and listed in CashRegister.TaxItems.
	/// TaxId and TaxName reject null in their setters; TaxPercent and the flags do not validate.
	/// </summary>
	[DataClass("FiscalRegisterTaxItem")]
	public class FiscalRegisterTaxItem
	{
		[NotNullField]
		[HasDefaultValue]
		private string taxId = "";

		public string TaxId
		{
			get { return taxId; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				taxId = value;
			}
		}

		[HasDefaultValue]
		private decimal taxPercent;

		public decimal TaxPercent
		{
			get { return taxPercent; }
			set { taxPercent = value; }
		}

		[NotNullField]
		[HasDefaultValue]
		private string taxName = "";

		public string TaxName
		{
			get { return taxName; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				taxName = value;
			}
		}

		/// <summary>
		/// A new item is taxable and not calculated until these flags are set.
		/// </summary>
		[HasDefaultValue]
		private bool isTaxable = true;

		public bool IsTaxable
		{
			get { return isTaxable; }
			set { isTaxable = value; }
		}

		[HasDefaultValue]
		private bool isCalculated;

		public bool IsCalculated
		{
			get { return isCalculated; }
			set { isCalculated = value; }
		}
	}

	/// <summary>
	/// Pair of nullable strings with no validation; CashRegister holds two of these.
	/// </summary>
	[DataClass("SettlementPlace")]
	public class SettlementPlace
	{
		private string address;

		public string Address
		{
			get { return address; }
			set { address = value; }
		}

		private string place;

		public string Place
		{
			get { return place; }
			set { place = value; }
		}
	}
}
