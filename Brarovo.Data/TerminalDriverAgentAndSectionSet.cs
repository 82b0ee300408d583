using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	// Built from 008's single-type files Terminal.cs, TerminalDriver.cs (with the AgentDriver members) and RestaurantSectionSet.cs: this copy stays out of the build.
#if REPEAT_OF_008_SINGLE_TYPE_FILES
	/// <summary>
	/// Front terminal or kitchen display attached to an agent. The IsKdsTerminal flag tells the two
	/// roles apart.
	/// </summary>
	[RootEntity]
	[DataClass("Terminal")]
	[SuppressMessage("ReSharper", "InconsistentNaming")]
	public class Terminal : AgentDevice
	{
		private string launcherId;

		public string LauncherId
		{
			get { return launcherId; }
			set { launcherId = value; }
		}

		private bool allowAccess;

		public bool AllowAccess
		{
			get { return allowAccess; }
			set { allowAccess = value; }
		}

		private bool anonymous;

		public bool Anonymous
		{
			get { return anonymous; }
			set { anonymous = value; }
		}

		private string computerName;

		public string ComputerName
		{
			get { return computerName; }
			set { computerName = value; }
		}

		/// <summary>
		/// Показывает, является ли терминал мобильным телефоном
		/// </summary>
		[HasDefaultValue]
		private bool mobile;

		public bool Mobile
		{
			get { return mobile; }
			set { mobile = value; }
		}

		/// <summary>
		/// Restaurant sections that this terminal serves. This may be null, and the full
		/// constructor passes it through unchanged.
		/// </summary>
		private RestaurantSectionSet restaurantSections;

		public RestaurantSectionSet RestaurantSections
		{
			get { return restaurantSections; }
			set { restaurantSections = value; }
		}

		/// <summary>
		/// Cash register and bill printer that this terminal uses. Either may be null.
		/// </summary>
		private CashRegister cashRegister;

		public CashRegister CashRegister
		{
			get { return cashRegister; }
			set { cashRegister = value; }
		}

		private PrinterDevice billPrinter;

		public PrinterDevice BillPrinter
		{
			get { return billPrinter; }
			set { billPrinter = value; }
		}

		[HasDefaultValue]
		private bool pbxEnabled;

		public bool PbxEnabled
		{
			get { return pbxEnabled; }
			set { pbxEnabled = value; }
		}

		/// <summary>
		/// PBX settings that go with the PbxEnabled flag. The two are stored independently and
		/// nothing here ties them together.
		/// </summary>
		private PbxAuthorizationSettings pbxAuthorizationSettings;

		public PbxAuthorizationSettings PbxAuthorizationSettings
		{
			get { return pbxAuthorizationSettings; }
			set { pbxAuthorizationSettings = value; }
		}

		/// <summary>
		/// Stored as a single raw string. Any splitting into individual lines happens elsewhere.
		/// </summary>
		private string tapiLines;

		public string TapiLines
		{
			get { return tapiLines; }
			set { tapiLines = value; }
		}

		/// <summary>
		/// Флаг, определяющий является ли данный терминал кухонным дисплеем заказов KDS.
		/// </summary>
		[HasDefaultValue]
		private bool isKdsTerminal;

		public bool IsKdsTerminal
		{
			get { return isKdsTerminal; }
			set { isKdsTerminal = value; }
		}

		/// <summary>
		/// Для работы кухонным терминам необходим служебный пользователь для соединения с сервером
		/// Данный признак определяет, что данный пользователь является служебным
		/// </summary>
		private User kdsUser;

		public User KdsUser
		{
			get { return kdsUser; }
			set { kdsUser = value; }
		}

		[Obsolete(
			"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only."
			)]
		public Terminal()
		{
		}

		/// <summary>
		/// Full constructor. Mobile, PBX and KDS settings are not parameters, so they keep their
		/// defaults.
		/// </summary>
		public Terminal(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver, string launcherId, bool allowAccess,
			bool anonymous, string computerName, RestaurantSectionSet restaurantSections, CashRegister cashRegister,
			PrinterDevice billPrinter) : base(id, name, agentId, driver)
		{
			this.launcherId = launcherId;
			this.allowAccess = allowAccess;
			this.anonymous = anonymous;
			this.computerName = computerName;
			this.restaurantSections = restaurantSections;
			this.cashRegister = cashRegister;
			this.billPrinter = billPrinter;
		}

		public Terminal(Guid id, LocalizableValue name) : base(id, name)
		{
		}
	}

	[DataClass("TerminalDriver")]
	public class TerminalDriver : AgentDriver
	{
	}

#endif
	/// <summary>
	/// Device agent that is known by its network addresses.
	/// </summary>
	[RootEntity]
	[DataClass("Agent")]
	public class Agent : LocalizableNamePersistedEntity
	{
		/// <summary>
		/// Exposed as ICollection and created as a List, so duplicate addresses are not rejected.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly System.Collections.Generic.ICollection<string> addresses =
			new System.Collections.Generic.List<string>();

		public System.Collections.Generic.ICollection<string> Addresses
		{
			get { return addresses; }
		}

		protected Agent()
		{
		}

		public Agent(Guid id, LocalizableValue name) : base(id, name)
		{
		}
	}
	// Built from 008's single-type files Terminal.cs, TerminalDriver.cs (with the AgentDriver members) and RestaurantSectionSet.cs: this copy stays out of the build.
#if REPEAT_OF_008_SINGLE_TYPE_FILES

	/// <summary>
	/// Groups the restaurant sections assigned to a terminal, along with a group.
	/// </summary>
	[DataClass("RestaurantSectionSet")]
	public class RestaurantSectionSet
	{
		/// <summary>
		/// Being a HashSet, it silently ignores a section that is already present, as judged by
		/// RestaurantSection's equality.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly System.Collections.Generic.HashSet<RestaurantSection> restaurantSections =
			new System.Collections.Generic.HashSet<RestaurantSection>();

		public System.Collections.Generic.HashSet<RestaurantSection> RestaurantSections
		{
			get { return restaurantSections; }
		}

		private Group group;

		public Group Group
		{
			get { return group; }
			set { group = value; }
		}

		private Terminal terminal;

		public Terminal Terminal
		{
			get { return terminal; }
			set { terminal = value; }
		}

		protected RestaurantSectionSet()
		{
		}

		public RestaurantSectionSet(Group group, Terminal terminal)
		{
			this.group = group;
			this.terminal = terminal;
		}
	}
#endif
}
