/*
 * Declares data classes tagged with DataClass names and linked by field types: a
 * ServerUpgradeReport carries a TerminalCountsInfo and a list of ServerUpgradeReportItem, each
 * pairing a Terminal with its exchange and upgrade state, and ServerUpgradeSettings carries a
 * FileDownloadBatch of FileDownloadItem entries. Types with identity pass a Guid to an Entity,
 * CachedEntity or PersistedEntity base constructor, while the rest are plain holders. Fields
 * tagged NotNullField are checked only in property setters, which throw ArgumentNullException;
 * constructors store their arguments as given. Enum-like classes expose fixed static instances,
 * map strings back through Parse and build localization resource ids from their values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data.Linq;
using System.Collections;
using System.ComponentModel;
namespace Brarovo.Data
{
  /// <summary>
  /// Records a mark for one SurveyItem as an Entity keyed by the Guid id. The response is tied to a
  /// delivery order only when DeliveryOrderId is assigned afterwards, because no constructor takes
  /// that value.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("SurveyItemResponse")]
  public class SurveyItemResponse : Brarovo.Framework.Data.Entity
  {
                                                        /// <summary>
                                                        /// Stays null after either constructor. Only the
                                                        /// DeliveryOrderId setter fills it, so readers must
                                                        /// handle a response with no order.
                                                        /// </summary>
                                                        private System.Nullable<System.Guid> deliveryOrderId;
  /// <summary>
  /// The NotNullField tag is enforced by the SurveyItem setter alone. The public constructor copies
  /// its argument without a check, so a null passed there is kept.
  /// </summary>
  [Brarovo.Framework.Data.NotNullField]
      private SurveyItem surveyItem;
    			/// <summary>
    			/// Any Int32 is stored. Nothing in this class limits the range of a mark.
    			/// </summary>
    			private Int32 mark;

            /// <summary>
            /// Reachable from derived classes. It leaves surveyItem null, mark zero and
            /// deliveryOrderId null.
            /// </summary>
            protected SurveyItemResponse()
        {
        }

        /// <summary>
        /// The Entity base receives id before this body runs. The body then copies surveyItem and
        /// mark.
        /// </summary>
        public SurveyItemResponse(
						System.Guid id,
      SurveyItem surveyItem,
					Int32 mark)
            : base(id)
        {
                                          this.surveyItem = surveyItem;
  							this.mark = mark;
            }

        public System.Nullable<System.Guid> DeliveryOrderId { get { return this.deliveryOrderId; } set { this.deliveryOrderId = value;} }

                    		/// <summary>
                    		/// The null check runs before the assignment, so when
                    		/// ArgumentNullException is thrown the previous SurveyItem stays in
                    		/// place.
                    		/// </summary>
                    		public SurveyItem SurveyItem { get { return this.surveyItem; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.surveyItem = value;} }
		  
        				public Int32 Mark { get { return this.mark; } set { this.mark = value;} }
		  
              	
	}

	
  /// <summary>
  /// A closed set of four string-valued constants. The constructor is private and the class builds
  /// only COMMON, COURIER, DELIVERY_OPERATOR and DELIVERY_FOOD, so values returned by Parse can be
  /// compared by reference.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("SurveyType")]
  [Brarovo.Framework.Data.EnumClass]
  public class SurveyType : Brarovo.Common.Localization.LocalizableName<SurveyType>
  {        private readonly String __value;
                /// <summary>
                /// Built once in the constructor by prefixing the value. For example, COURIER
                /// yields SURVEYTYPE_NAME_COURIER, which NameResId then returns.
                /// </summary>
                private readonly String __nameResId;
            private SurveyType(String __value)
        {
            this.__value = __value;
                        this.__nameResId = "SURVEYTYPE_NAME_" + __value;
                    }

        /// <summary>
        /// Matches the exact, case-sensitive text and returns the shared static instance rather
        /// than a new object. Text such as "courier", or a null string, falls to the default branch
        /// and throws ArgumentException with the value appended. Parse(x._Value) returns x for each
        /// of the four constants.
        /// </summary>
        public static SurveyType Parse(String value)
        {
            switch (value)
            {
                case "COMMON":
                    return SurveyType.COMMON;
                                case "COURIER":
                    return SurveyType.COURIER;
                                case "DELIVERY_OPERATOR":
                    return SurveyType.DELIVERY_OPERATOR;
                                case "DELIVERY_FOOD":
                    return SurveyType.DELIVERY_FOOD;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }
        /// <summary>
        /// Builds a fresh array on every read, in declaration order. A caller that changes the
        /// array affects no other caller. A new constant has to be added here, in Parse and as a
        /// static field to stay reachable through all three.
        /// </summary>
        public static SurveyType[] VALUES { get { return new SurveyType[] { SurveyType.COMMON,
  SurveyType.COURIER,
  SurveyType.DELIVERY_OPERATOR,
  SurveyType.DELIVERY_FOOD }; } }

		/// <summary>
		/// Returns the raw string that Parse accepts, which makes it the inverse of Parse for these
		/// constants.
		/// </summary>
		public String _Value { get { return this.__value; } }

            public override String NameResId { get { return __nameResId; } }
            
        /// <summary>
        /// Each static field runs the private constructor once, so its name resource id is fixed
        /// when the field is created. Parse and VALUES hand out these same objects.
        /// </summary>
        static public readonly SurveyType COMMON = new SurveyType("COMMON");
  static public readonly SurveyType COURIER = new SurveyType("COURIER");
  static public readonly SurveyType DELIVERY_OPERATOR = new SurveyType("DELIVERY_OPERATOR");
  static public readonly SurveyType DELIVERY_FOOD = new SurveyType("DELIVERY_FOOD");
	}

	
  /// <summary>
  /// Groups an overall ServerUpgradeStatus, a server time, aggregate terminal counts and one item
  /// per terminal. It has no identity base class, so an instance carries no Guid.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("ServerUpgradeReport")]
  public class ServerUpgradeReport
  {
              /// <summary>
              /// Required status. The constructor stores it unchecked; only the Status setter
              /// rejects null.
              /// </summary>
              [Brarovo.Framework.Data.NotNullField]
      private ServerUpgradeStatus status;
    			private System.DateTime serverTime;
          [Brarovo.Framework.Data.NotNullField]
      private TerminalCountsInfo totalCount;
            /// <summary>
            /// The list is readonly and initialized here, so it exists under both constructors and
            /// is not null. Terminals has no setter, so callers fill it in place with Add.
            /// </summary>
            [Brarovo.Framework.Data.NotNullField]
          [Brarovo.Framework.Data.HasDefaultValue]
      private readonly List<ServerUpgradeReportItem> terminals = new List<ServerUpgradeReportItem>();    						
			/// <summary>
			/// Leaves status and totalCount null and serverTime at its default. Terminals is still
			/// an empty list because field initializers run before every constructor body.
			/// </summary>
			protected ServerUpgradeReport()
        {
        }

        /// <summary>
        /// Stores status, serverTime and totalCount without null checks. Terminals starts empty,
        /// and nothing here ties its count to TotalCount.Total.
        /// </summary>
        public ServerUpgradeReport(
      ServerUpgradeStatus status,
					System.DateTime serverTime,
      TerminalCountsInfo totalCount)
        {
                                this.status = status;
  							this.serverTime = serverTime;
  							this.totalCount = totalCount;
              								}

        		/// <summary>
        		/// Throws before assigning, so a failed assignment keeps the old status.
        		/// </summary>
        		public ServerUpgradeStatus Status { get { return this.status; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.status = value;} }
		  
        				public System.DateTime ServerTime { get { return this.serverTime; } set { this.serverTime = value;} }
		  
        		/// <summary>
        		/// Same guard as Status: a null TotalCount is refused and the old counts remain.
        		/// </summary>
        		public TerminalCountsInfo TotalCount { get { return this.totalCount; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.totalCount = value;} }
		  
                    /// <summary>
                    /// Returns the same list object on each read, so entries added through one
                    /// reference appear in the report.
                    /// </summary>
                    public System.Collections.Generic.List<ServerUpgradeReportItem> Terminals {get {return this.terminals;}}
              	
	}

	
  /// <summary>
  /// One terminal's row in a ServerUpgradeReport: two flags plus references to its
  /// TerminalExchangeState and TerminalUpgradeState. None of its fields is tagged NotNullField, so
  /// any reference here may be null and readers must check.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("ServerUpgradeReportItem")]
  public class ServerUpgradeReportItem
  {
          				private Terminal terminal;
  						private Boolean active;
  						private Boolean online;
  						private TerminalExchangeState exchangeState;
  						private TerminalUpgradeState upgradeState;

			protected ServerUpgradeReportItem()
        {
        }

        /// <summary>
        /// Copies all five values as given; no argument is checked.
        /// </summary>
        public ServerUpgradeReportItem(
						Terminal terminal,
					Boolean active,
					Boolean online,
					TerminalExchangeState exchangeState,
					TerminalUpgradeState upgradeState)
        {
                                									this.terminal = terminal;
  							this.active = active;
  							this.online = online;
  							this.exchangeState = exchangeState;
  							this.upgradeState = upgradeState;
              								}

        				public Terminal Terminal { get { return this.terminal; } set { this.terminal = value;} }
		  
        				public Boolean Active { get { return this.active; } set { this.active = value;} }
		  
        				public Boolean Online { get { return this.online; } set { this.online = value;} }
		  
        				public TerminalExchangeState ExchangeState { get { return this.exchangeState; } set { this.exchangeState = value;} }
		  
        				public TerminalUpgradeState UpgradeState { get { return this.upgradeState; } set { this.upgradeState = value;} }
		  
              	
	}

	
  /// <summary>
  /// Four independent counters. The code does not require RecentlyActive, ReadyForAutoUpgrade or
  /// LockedForAutoUpgrade to stay at or below Total, so any Int32 values are stored.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("TerminalCountsInfo")]
  public class TerminalCountsInfo
  {
          				private Int32 total;
  						private Int32 recentlyActive;
  						private Int32 readyForAutoUpgrade;
  						private Int32 lockedForAutoUpgrade;

			/// <summary>
			/// Public, unlike most parameterless constructors here, so an instance can be created
			/// with all four counts at zero and filled through the setters.
			/// </summary>
			public TerminalCountsInfo()
        {
        }

        public TerminalCountsInfo(
						Int32 total,
					Int32 recentlyActive,
					Int32 readyForAutoUpgrade,
					Int32 lockedForAutoUpgrade)
        {
                                									this.total = total;
  							this.recentlyActive = recentlyActive;
  							this.readyForAutoUpgrade = readyForAutoUpgrade;
  							this.lockedForAutoUpgrade = lockedForAutoUpgrade;
              								}

        				public Int32 Total { get { return this.total; } set { this.total = value;} }
		  
        				public Int32 RecentlyActive { get { return this.recentlyActive; } set { this.recentlyActive = value;} }
		  
        				public Int32 ReadyForAutoUpgrade { get { return this.readyForAutoUpgrade; } set { this.readyForAutoUpgrade = value;} }
		  
        				public Int32 LockedForAutoUpgrade { get { return this.lockedForAutoUpgrade; } set { this.lockedForAutoUpgrade = value;} }
		  
              	
	}

	
  /// <summary>
  /// Exchange status for one terminal, held as a CachedEntity keyed by the Guid id. Apart from
  /// Terminal, every field may be absent, so readers check the nullable dates, the strings and the
  /// session list before use.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("TerminalExchangeState")]
  public class TerminalExchangeState : Brarovo.Framework.Data.CachedEntity
  {
              [Brarovo.Framework.Data.NotNullField]
      private Terminal terminal;
    			private System.String terminalVersion;
  			private System.Nullable<System.DateTime> lastActivityDate;
  			private System.Nullable<System.DateTime> entitiesUpdateDate;
  						/// <summary>
  						/// A plain Int32, so unlike the dates around it this value cannot be
  						/// absent. The two-argument constructor leaves it at zero.
  						/// </summary>
  						private Int32 entitiesUpdateRevision;
  			private System.Nullable<System.DateTime> queueImportSuccessDate;
  			private System.Nullable<System.DateTime> queueImportLastDate;
  			private System.String queueImportErrorMessage;
  			private System.String queueImportErrorStacktrace;
  			/// <summary>
  			/// Nullable, so an unknown count (null) stays distinct from zero pending items.
  			/// </summary>
  			private System.Nullable<System.Int32> queuePendingCount;
                
                /// <summary>
                /// Not readonly and not initialized, unlike the list fields in other classes here.
                /// It stays null until the CurrentSessions setter assigns a list.
                /// </summary>
                private System.Collections.Generic.List<CafeSessionProperties> currentSessions;    						
			protected TerminalExchangeState()
        {
        }

        /// <summary>
        /// Sets every field except currentSessions. Terminal is stored without the null check that
        /// its setter performs.
        /// </summary>
        public TerminalExchangeState(
			System.Guid id,
			Terminal terminal,
			System.String terminalVersion,
			System.Nullable<System.DateTime> lastActivityDate,
			System.Nullable<System.DateTime> entitiesUpdateDate,
			Int32 entitiesUpdateRevision,
			System.Nullable<System.DateTime> queueImportSuccessDate,
			System.Nullable<System.DateTime> queueImportLastDate,
			System.String queueImportErrorMessage,
			System.String queueImportErrorStacktrace,
			System.Nullable<System.Int32> queuePendingCount)
            : base(id)
        {
                                          this.terminal = terminal;
  						this.terminalVersion = terminalVersion;
  						this.lastActivityDate = lastActivityDate;
  						this.entitiesUpdateDate = entitiesUpdateDate;
  							this.entitiesUpdateRevision = entitiesUpdateRevision;
  						this.queueImportSuccessDate = queueImportSuccessDate;
  						this.queueImportLastDate = queueImportLastDate;
  						this.queueImportErrorMessage = queueImportErrorMessage;
  						this.queueImportErrorStacktrace = queueImportErrorStacktrace;
  						this.queuePendingCount = queuePendingCount;
            }

        /// <summary>
        /// Sets only id and terminal. The dates, strings and queuePendingCount stay null,
        /// entitiesUpdateRevision stays zero and currentSessions stays null.
        /// </summary>
        public TerminalExchangeState(System.Guid id,
      Terminal terminal
          )
            : base(id)
        {
                                this.terminal = terminal;
          						}

        		/// <summary>
        		/// A null Terminal is refused before assignment, leaving the existing terminal in
        		/// place.
        		/// </summary>
        		public Terminal Terminal { get { return this.terminal; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.terminal = value;} }
		  
        				public System.String TerminalVersion { get { return this.terminalVersion; } set { this.terminalVersion = value;} }
		  
        				public System.Nullable<System.DateTime> LastActivityDate { get { return this.lastActivityDate; } set { this.lastActivityDate = value;} }
		  
        				public System.Nullable<System.DateTime> EntitiesUpdateDate { get { return this.entitiesUpdateDate; } set { this.entitiesUpdateDate = value;} }
		  
        				public Int32 EntitiesUpdateRevision { get { return this.entitiesUpdateRevision; } set { this.entitiesUpdateRevision = value;} }
		  
        				public System.Nullable<System.DateTime> QueueImportSuccessDate { get { return this.queueImportSuccessDate; } set { this.queueImportSuccessDate = value;} }
		  
        				public System.Nullable<System.DateTime> QueueImportLastDate { get { return this.queueImportLastDate; } set { this.queueImportLastDate = value;} }
		  
        				public System.String QueueImportErrorMessage { get { return this.queueImportErrorMessage; } set { this.queueImportErrorMessage = value;} }
		  
        				public System.String QueueImportErrorStacktrace { get { return this.queueImportErrorStacktrace; } set { this.queueImportErrorStacktrace = value;} }
		  
        				public System.Nullable<System.Int32> QueuePendingCount { get { return this.queuePendingCount; } set { this.queuePendingCount = value;} }
		  
                    /// <summary>
                    /// The setter replaces the whole list reference. A list read here is the same
                    /// object the field holds, so changes made through it show up in this state.
                    /// </summary>
                    public System.Collections.Generic.List<CafeSessionProperties> CurrentSessions {get {return this.currentSessions;}set {this.currentSessions = value;}}
              	
	}

	
  /// <summary>
  /// Upgrade standing of one terminal, held as a CachedEntity. It carries a required Terminal and
  /// TerminalUpgradeStatus, the time the state was received, an optional target version, a settings
  /// revision number and a list of CheckResult entries.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("TerminalUpgradeState")]
  public class TerminalUpgradeState : Brarovo.Framework.Data.CachedEntity
  {
              [Brarovo.Framework.Data.NotNullField]
      private Terminal terminal;
            [Brarovo.Framework.Data.NotNullField]
      private TerminalUpgradeStatus status;
    			private System.DateTime dateReceived;
  			private System.String targetVersion;
  						private Int32 revisionSettings;
                	/// <summary>
                	/// Readonly, initialized here and exposed without a setter. The list therefore
                	/// exists under all three constructors, and results are added to it in place.
                	/// </summary>
                	[Brarovo.Framework.Data.NotNullField]
      			[Brarovo.Framework.Data.HasDefaultValue]
      private readonly List<CheckResult> checkResults = new List<CheckResult>();    						
			protected TerminalUpgradeState()
        {
        }

        /// <summary>
        /// Stores all five scalar values unchecked. checkResults is not a parameter, so it starts
        /// as an empty list.
        /// </summary>
        public TerminalUpgradeState(
			System.Guid id,
      Terminal terminal,
		  TerminalUpgradeStatus status,
					System.DateTime dateReceived,
			System.String targetVersion,
			Int32 revisionSettings)
            : base(id)
        {
                          this.terminal = terminal;
                          this.status = status;
  							this.dateReceived = dateReceived;
  						this.targetVersion = targetVersion;
  							this.revisionSettings = revisionSettings;
            }

        /// <summary>
        /// Sets id, terminal, status and dateReceived. targetVersion stays null and
        /// revisionSettings stays zero, while checkResults is still the empty list from its
        /// initializer.
        /// </summary>
        public TerminalUpgradeState(System.Guid id,
      Terminal terminal,
        TerminalUpgradeStatus status,
			System.DateTime dateReceived
          )
            : base(id)
        {
                    this.terminal = terminal;
                          this.status = status;
  							this.dateReceived = dateReceived;
  														}

        		public Terminal Terminal { get { return this.terminal; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.terminal = value;} }
		  
        		/// <summary>
        		/// Rejects null before assigning, so a failed update keeps the previous status.
        		/// </summary>
        		public TerminalUpgradeStatus Status { get { return this.status; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.status = value;} }
		  
        				public System.DateTime DateReceived { get { return this.dateReceived; } set { this.dateReceived = value;} }
		  
        				public System.String TargetVersion { get { return this.targetVersion; } set { this.targetVersion = value;} }
		  
        				public Int32 RevisionSettings { get { return this.revisionSettings; } set { this.revisionSettings = value;} }
		  
                    public System.Collections.Generic.List<CheckResult> CheckResults {get {return this.checkResults;}}
              	
	}

	
  /// <summary>
  /// Four fixed upgrade states built the same way as SurveyType: a private constructor, static
  /// instances, a Parse method and a VALUES array.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("TerminalUpgradeStatus")]
  [Brarovo.Framework.Data.EnumClass]
  public class TerminalUpgradeStatus : Brarovo.Common.Localization.LocalizableName<TerminalUpgradeStatus>
  {        private readonly String __value;
                private readonly String __nameResId;
            private TerminalUpgradeStatus(String __value)
        {
            this.__value = __value;
                        // For example, READY_FOR_AUTO yields
                        // TERMINALUPGRADESTATUS_NAME_READY_FOR_AUTO.
                        this.__nameResId = "TERMINALUPGRADESTATUS_NAME_" + __value;
                    }

        /// <summary>
        /// Exact, case-sensitive match that returns the shared instance. Unknown text or null
        /// reaches the default branch and throws ArgumentException.
        /// </summary>
        public static TerminalUpgradeStatus Parse(String value)
        {
            switch (value)
            {
                case "NOT_READY":
                    return TerminalUpgradeStatus.NOT_READY;
                                case "READY_FOR_MANUAL":
                    return TerminalUpgradeStatus.READY_FOR_MANUAL;
                                case "READY_FOR_AUTO":
                    return TerminalUpgradeStatus.READY_FOR_AUTO;
                                case "LOCKED_FOR_AUTO":
                    return TerminalUpgradeStatus.LOCKED_FOR_AUTO;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }
        /// <summary>
        /// A new array on each read, listed in declaration order from NOT_READY to LOCKED_FOR_AUTO.
        /// </summary>
        public static TerminalUpgradeStatus[] VALUES { get { return new TerminalUpgradeStatus[] { TerminalUpgradeStatus.NOT_READY,
  TerminalUpgradeStatus.READY_FOR_MANUAL,
  TerminalUpgradeStatus.READY_FOR_AUTO,
  TerminalUpgradeStatus.LOCKED_FOR_AUTO }; } }

		public String _Value { get { return this.__value; } }

            public override String NameResId { get { return __nameResId; } }
            
        static public readonly TerminalUpgradeStatus NOT_READY = new TerminalUpgradeStatus("NOT_READY");
  static public readonly TerminalUpgradeStatus READY_FOR_MANUAL = new TerminalUpgradeStatus("READY_FOR_MANUAL");
  static public readonly TerminalUpgradeStatus READY_FOR_AUTO = new TerminalUpgradeStatus("READY_FOR_AUTO");
  static public readonly TerminalUpgradeStatus LOCKED_FOR_AUTO = new TerminalUpgradeStatus("LOCKED_FOR_AUTO");
	}

	
  /// <summary>
  /// Declares no constructor, so C# supplies a public parameterless one. The only state is the
  /// files list.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("FileDownloadBatch")]
  public class FileDownloadBatch
  {
              				/// <summary>
              				/// Readonly, created here and exposed without a setter, so Files is not
              				/// null and entries are added to this same list.
              				/// </summary>
              				[Brarovo.Framework.Data.NotNullField]
				[Brarovo.Framework.Data.HasDefaultValue]
        private readonly List<FileDownloadItem> files = new List<FileDownloadItem>();    				
						public List<FileDownloadItem> Files {get {return this.files;}}

	}

	
  [Brarovo.Framework.Data.DataClass("FileDownloadItem")]
  public class FileDownloadItem
  {
            				/// <summary>
            				/// The initializer gives a value to objects built by the protected
            				/// constructor. Both public constructors then overwrite it with their
            				/// argument, including null, because they bypass the setter's check.
            				/// </summary>
            				[Brarovo.Framework.Data.NotNullField]
				[Brarovo.Framework.Data.HasDefaultValue]
      private System.String localFileName = "";
      				/// <summary>
      				/// Same rule as localFileName: the field is initialized here, but the
      				/// constructors may replace that value with null.
      				/// </summary>
      				[Brarovo.Framework.Data.NotNullField]
				[Brarovo.Framework.Data.HasDefaultValue]
      private System.String downloadUrl = "";
    			/// <summary>
    			/// Nullable Int64, so an unknown size is null rather than zero. The two-argument
    			/// constructor leaves it null.
    			/// </summary>
    			private System.Nullable<System.Int64> size;
  			/// <summary>
  			/// Stays null when the two-argument constructor is used.
  			/// </summary>
  			private System.String sha256sum;

			protected FileDownloadItem()
        {
        }

        /// <summary>
        /// Copies all four arguments directly to the fields. A null file name or URL is stored
        /// despite the NotNullField tags.
        /// </summary>
        public FileDownloadItem(
			System.String localFileName,
			System.String downloadUrl,
			System.Nullable<System.Int64> size,
			System.String sha256sum)
        {
                            this.localFileName = localFileName;
                            this.downloadUrl = downloadUrl;
                                                    this.size = size;
  						this.sha256sum = sha256sum;
              								}

        /// <summary>
        /// Sets the file name and URL only, leaving size and sha256sum null.
        /// </summary>
        public FileDownloadItem(
			System.String localFileName,
			System.String downloadUrl)
        {
                            this.localFileName = localFileName;
                            this.downloadUrl = downloadUrl;
                                                												}

        		/// <summary>
        		/// Throws ArgumentNullException on null and keeps the old name.
        		/// </summary>
        		public System.String LocalFileName { get { return this.localFileName; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.localFileName = value;} }
		  
        		/// <summary>
        		/// Same guard as LocalFileName, applied to the URL.
        		/// </summary>
        		public System.String DownloadUrl { get { return this.downloadUrl; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.downloadUrl = value;} }
		  
        				public System.Nullable<System.Int64> Size { get { return this.size; } set { this.size = value;} }
		  
        				public System.String Sha256sum { get { return this.sha256sum; } set { this.sha256sum = value;} }
		  
              	
	}

	
  /// <summary>
  /// Persisted root entity holding settings for a server upgrade: a target version, an optional
  /// time window, an expected duration in seconds, a download interval, the files to fetch and
  /// three quorum values.
  /// </summary>
  [Brarovo.Framework.Data.RootEntity]
  [Brarovo.Framework.Data.DataClass("ServerUpgradeSettings")]
  public class ServerUpgradeSettings : Brarovo.Framework.Data.PersistedEntity
  {
          				private System.String targetVersion;
  			/// <summary>
  			/// Both bounds are nullable, and nothing here checks that DateTimeFrom comes before
  			/// DateTimeTo.
  			/// </summary>
  			private System.Nullable<System.DateTime> dateTimeFrom;
  			private System.Nullable<System.DateTime> dateTimeTo;
  						/// <summary>
  						/// Stored as whole seconds in an Int32, with no range check.
  						/// </summary>
  						private Int32 expectedServerUpgradeDurationSeconds;
  						private LocalTimeInterval downloadInterval;
                  [Brarovo.Framework.Data.NotNullField]
      private FileDownloadBatch downloads;
    			/// <summary>
    			/// The three quorum values are plain Int32s with no validation. A percent outside 0
    			/// to 100 or a negative day count is stored as given.
    			/// </summary>
    			private Int32 quorumPercentCommon;
  			private Int32 quorumIgnoreOfflineDays;
  			private Int32 quorumRequireOnlineSeconds;
              	
			protected ServerUpgradeSettings()
        {
        }

        /// <summary>
        /// Hands id to PersistedEntity and copies the other nine arguments. Downloads is stored
        /// without the null check its setter applies.
        /// </summary>
        public ServerUpgradeSettings(
			System.Guid id,
			System.String targetVersion,
			System.Nullable<System.DateTime> dateTimeFrom,
			System.Nullable<System.DateTime> dateTimeTo,
			Int32 expectedServerUpgradeDurationSeconds,
			LocalTimeInterval downloadInterval,
      FileDownloadBatch downloads,
			Int32 quorumPercentCommon,
			Int32 quorumIgnoreOfflineDays,
			Int32 quorumRequireOnlineSeconds)
            : base(id)
        {
                                                    this.targetVersion = targetVersion;
  						this.dateTimeFrom = dateTimeFrom;
  						this.dateTimeTo = dateTimeTo;
  							this.expectedServerUpgradeDurationSeconds = expectedServerUpgradeDurationSeconds;
  								this.downloadInterval = downloadInterval;
                          this.downloads = downloads;
  							this.quorumPercentCommon = quorumPercentCommon;
  							this.quorumIgnoreOfflineDays = quorumIgnoreOfflineDays;
  							this.quorumRequireOnlineSeconds = quorumRequireOnlineSeconds;
            }

        /// <summary>
        /// Sets only id and downloads. The four Int32 fields stay zero, the dates and targetVersion
        /// stay null, and downloadInterval keeps its type's default.
        /// </summary>
        public ServerUpgradeSettings(System.Guid id,
      FileDownloadBatch downloads
          )
            : base(id)
        {
                    this.downloads = downloads;
                          }

        				public System.String TargetVersion { get { return this.targetVersion; } set { this.targetVersion = value;} }
		  
        				public System.Nullable<System.DateTime> DateTimeFrom { get { return this.dateTimeFrom; } set { this.dateTimeFrom = value;} }
		  
        				public System.Nullable<System.DateTime> DateTimeTo { get { return this.dateTimeTo; } set { this.dateTimeTo = value;} }
		  
        				public Int32 ExpectedServerUpgradeDurationSeconds { get { return this.expectedServerUpgradeDurationSeconds; } set { this.expectedServerUpgradeDurationSeconds = value;} }
		  
        				public LocalTimeInterval DownloadInterval { get { return this.downloadInterval; } set { this.downloadInterval = value;} }
		  
        		/// <summary>
        		/// A null batch is refused before assignment, so the previous batch remains.
        		/// </summary>
        		public FileDownloadBatch Downloads { get { return this.downloads; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.downloads = value;} }
		  
        				public Int32 QuorumPercentCommon { get { return this.quorumPercentCommon; } set { this.quorumPercentCommon = value;} }
		  
        				public Int32 QuorumIgnoreOfflineDays { get { return this.quorumIgnoreOfflineDays; } set { this.quorumIgnoreOfflineDays = value;} }
		  
        				public Int32 QuorumRequireOnlineSeconds { get { return this.quorumRequireOnlineSeconds; } set { this.quorumRequireOnlineSeconds = value;} }
		  
            	}

	
  /// <summary>
  /// Persisted root entity whose only field is the current ServerUpgradeStatus.
  /// </summary>
  [Brarovo.Framework.Data.RootEntity]
  [Brarovo.Framework.Data.DataClass("ServerUpgradeState")]
  public class ServerUpgradeState : Brarovo.Framework.Data.PersistedEntity
  {
                  [Brarovo.Framework.Data.NotNullField]
      private ServerUpgradeStatus status;
            
			protected ServerUpgradeState()
        {
        }

        /// <summary>
        /// Stores status without the check the Status setter applies.
        /// </summary>
        public ServerUpgradeState(
			System.Guid id,
      ServerUpgradeStatus status)
            : base(id)
        {
                                          this.status = status;
          				}

        		public ServerUpgradeStatus Status { get { return this.status; } set { if (value==null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); } this.status = value;} }
		  
            	}

	
  /// <summary>
  /// Five fixed server upgrade states. The class also implements ILocalizableDescription, so each
  /// state carries a description resource id as well as a name id.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("ServerUpgradeStatus")]
  [Brarovo.Framework.Data.EnumClass]
  public class ServerUpgradeStatus : Brarovo.Common.Localization.LocalizableName<ServerUpgradeStatus>, Brarovo.Common.Localization.ILocalizableDescription
  {        private readonly String __value;
                private readonly String __nameResId;
                private readonly String __descriptionResId;
            private ServerUpgradeStatus(String __value)
        {
            this.__value = __value;
                        this.__nameResId = "SERVERUPGRADESTATUS_NAME_" + __value;
            // For example, LOCK_SHUTDOWN yields SERVERUPGRADESTATUS_NAME_LOCK_SHUTDOWN and
            // SERVERUPGRADESTATUS_DESCRIPTION_LOCK_SHUTDOWN.
            this.__descriptionResId = "SERVERUPGRADESTATUS_DESCRIPTION_" + __value;
                    }

        /// <summary>
        /// Case-sensitive match over the five values, returning the shared instance. Anything else,
        /// including null, throws ArgumentException.
        /// </summary>
        public static ServerUpgradeStatus Parse(String value)
        {
            switch (value)
            {
                case "IDLE":
                    return ServerUpgradeStatus.IDLE;
                                case "BACKGROUND":
                    return ServerUpgradeStatus.BACKGROUND;
                                case "FOREGROUND":
                    return ServerUpgradeStatus.FOREGROUND;
                                case "LOCK":
                    return ServerUpgradeStatus.LOCK;
                                case "LOCK_SHUTDOWN":
                    return ServerUpgradeStatus.LOCK_SHUTDOWN;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }
        /// <summary>
        /// A fresh array on each read, in declaration order from IDLE to LOCK_SHUTDOWN.
        /// </summary>
        public static ServerUpgradeStatus[] VALUES { get { return new ServerUpgradeStatus[] { ServerUpgradeStatus.IDLE,
  ServerUpgradeStatus.BACKGROUND,
  ServerUpgradeStatus.FOREGROUND,
  ServerUpgradeStatus.LOCK,
  ServerUpgradeStatus.LOCK_SHUTDOWN }; } }

		public String _Value { get { return this.__value; } }

            public override String NameResId { get { return __nameResId; } }
            
            /// <summary>
            /// Returns the description id built once in the constructor.
            /// </summary>
            public String DescriptionResId { get { return __descriptionResId; } }
            
        static public readonly ServerUpgradeStatus IDLE = new ServerUpgradeStatus("IDLE");
  static public readonly ServerUpgradeStatus BACKGROUND = new ServerUpgradeStatus("BACKGROUND");
  static public readonly ServerUpgradeStatus FOREGROUND = new ServerUpgradeStatus("FOREGROUND");
  static public readonly ServerUpgradeStatus LOCK = new ServerUpgradeStatus("LOCK");
  static public readonly ServerUpgradeStatus LOCK_SHUTDOWN = new ServerUpgradeStatus("LOCK_SHUTDOWN");
	}

	
  /// <summary>
  /// No constructor is declared, so the implicit public one leaves orderType, baseTaxCategory and
  /// newTaxCategory at their defaults until set. Nothing checks that the two tax categories differ.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("OverrideTaxCategory")]
  public class OverrideTaxCategory
  {
          				private OrderType orderType;
  						private TaxCategory baseTaxCategory;
  						private TaxCategory newTaxCategory;
  				
			public OrderType OrderType { get { return this.orderType; } set { this.orderType = value;} }
		  
        				public TaxCategory BaseTaxCategory { get { return this.baseTaxCategory; } set { this.baseTaxCategory = value;} }
		  
        				public TaxCategory NewTaxCategory { get { return this.newTaxCategory; } set { this.newTaxCategory = value;} }
		  
            	}

	
  /// <summary>
  /// Persisted root entity whose name is handled by LocalizableNamePersistedEntity. It adds an
  /// optional code and department.
  /// </summary>
  [Brarovo.Framework.Data.RootEntity]
  [Brarovo.Framework.Data.DataClass("WaiterTeam")]
  public class WaiterTeam : Brarovo.Data.LocalizableNamePersistedEntity
  {
          				private System.String code;
  			private DepartmentEntity department;
    			/// <summary>
    			/// The constructor body sets no fields, so code and department remain null.
    			/// </summary>
    			[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
			public WaiterTeam()
			{
			}

			/// <summary>
			/// Passes id and name to the base, then keeps the department. Code is not set by any
			/// constructor.
			/// </summary>
			public WaiterTeam(System.Guid id,
					LocalizableValue name,
					DepartmentEntity department
				)
				: base(id, name)
			{
				this.department = department;
			}

			/// <summary>
			/// Leaves department null, along with code.
			/// </summary>
			public WaiterTeam(System.Guid id,
					LocalizableValue name
        )
				: base(id, name)
			{
			}
            
        				public System.String Code { get { return this.code; } set { this.code = value;} }
		  
        				public DepartmentEntity Department { get { return this.department; } set { this.department = value;} }
		  
            	}

	
  /// <summary>
  /// Persisted root entity that maps users to waiter teams, with an optional department reference.
  /// </summary>
  [Brarovo.Framework.Data.RootEntity]
  [Brarovo.Framework.Data.DataClass("WaiterTeamAssignments")]
  public class WaiterTeamAssignments : Brarovo.Framework.Data.PersistedEntity
  {
          				/// <summary>
          				/// Dictionary keys are unique, so each User maps to at most one WaiterTeam
          				/// here, with keys compared by User's equality. Neither constructor creates
          				/// the dictionary, so Assignments is null until it is set.
          				/// </summary>
          				private System.Collections.Generic.Dictionary<Brarovo.Data.User, WaiterTeam> assignments;
      private DepartmentEntity department;
              	
			protected WaiterTeamAssignments()
        {
        }

        public WaiterTeamAssignments(
			System.Guid id,
			DepartmentEntity department)
            : base(id)
        {
                    this.department = department;
              						}

        /// <summary>
        /// Sets only the id, leaving department and assignments null.
        /// </summary>
        public WaiterTeamAssignments(System.Guid id)
            : base(id)
        {
                                }

        				public System.Collections.Generic.Dictionary<Brarovo.Data.User, WaiterTeam> Assignments { get { return this.assignments; } set { this.assignments = value;} }
		  
        				public DepartmentEntity Department { get { return this.department; } set { this.department = value;} }
		  
            	}

	
  /// <summary>
  /// Adds one ByValue container field to ObjectCreatorEntity. The type and objectId fields live in
  /// that base class.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("ByValueSaveOrUpdateEntity")]
  public class ByValueSaveOrUpdateEntity : ObjectCreatorEntity
  {
          				private Brarovo.Framework.Data.ByValue<Brarovo.Framework.Data.PersistedEntity> container;
                  

			protected ByValueSaveOrUpdateEntity()
        {
        }

        /// <summary>
        /// Passes id, type and objectId to ObjectCreatorEntity, which stores the latter two, then
        /// keeps the container.
        /// </summary>
        public ByValueSaveOrUpdateEntity(
			System.Guid id,
			ObjectType type,
			System.Nullable<System.Guid> objectId,
			Brarovo.Framework.Data.ByValue<Brarovo.Framework.Data.PersistedEntity> container)
            : base(id, type, objectId)
        {
                                          							this.container = container;
            }

        /// <summary>
        /// Chains to the base id-only constructor, so type, objectId and container all stay at
        /// their defaults.
        /// </summary>
        public ByValueSaveOrUpdateEntity(System.Guid id)
            : base(id)
        {
                                }

        				public Brarovo.Framework.Data.ByValue<Brarovo.Framework.Data.PersistedEntity> Container { get { return this.container; } set { this.container = value;} }
		  
            	}

	
  /// <summary>
  /// CachedEntity tying close information and a Group to a session Guid.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("CafeSessionCloseInfoContainer")]
  public class CafeSessionCloseInfoContainer : Brarovo.Framework.Data.CachedEntity
  {
          				private SessionCloseInfo info;
  			private Group group;
  						/// <summary>
  						/// A Guid value type, so unlike info and group it cannot be null.
  						/// </summary>
  						private System.Guid sessionId;
              	
			protected CafeSessionCloseInfoContainer()
        {
        }

        public CafeSessionCloseInfoContainer(
			System.Guid id,
			SessionCloseInfo info,
			Group group,
			System.Guid sessionId)
            : base(id)
        {
                                          this.info = info;
  						this.group = group;
  							this.sessionId = sessionId;
              						}

        /// <summary>
        /// Sets id and sessionId only; info and group stay null.
        /// </summary>
        public CafeSessionCloseInfoContainer(System.Guid id,
      System.Guid sessionId
          )
            : base(id)
        {
                                          							this.sessionId = sessionId;
            }

        				public SessionCloseInfo Info { get { return this.info; } set { this.info = value;} }
		  
        				public Group Group { get { return this.group; } set { this.group = value;} }
		  
        				public System.Guid SessionId { get { return this.sessionId; } set { this.sessionId = value;} }
		  
            	}

	
  /// <summary>
  /// Extends ObjectCreatorEntity with an optional date, an employee and a role.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("EmployeeAttendanceCreator")]
  public class EmployeeAttendanceCreator : ObjectCreatorEntity
  {
          				private System.Nullable<System.DateTime> date;
  			private Brarovo.Data.User employee;
  			private Brarovo.Data.Role role;
                  

			protected EmployeeAttendanceCreator()
        {
        }

        /// <summary>
        /// Passes id, type and objectId to the base, then stores date, employee and role unchecked.
        /// </summary>
        public EmployeeAttendanceCreator(
			System.Guid id,
			ObjectType type,
			System.Nullable<System.Guid> objectId,
			System.Nullable<System.DateTime> date,
			Brarovo.Data.User employee,
			Brarovo.Data.Role role)
            : base(id, type, objectId)
        {
                                            this.date = date;
  						this.employee = employee;
  						this.role = role;
            }

        /// <summary>
        /// Uses the base id-only constructor. Date, employee and role stay null, as do the base
        /// fields that can be null.
        /// </summary>
        public EmployeeAttendanceCreator(System.Guid id)
            : base(id)
        {
                                }

        				public System.Nullable<System.DateTime> Date { get { return this.date; } set { this.date = value;} }
		  
        				public Brarovo.Data.User Employee { get { return this.employee; } set { this.employee = value;} }
		  
        				public Brarovo.Data.Role Role { get { return this.role; } set { this.role = value;} }
		  
            	}

	
  /// <summary>
  /// Base class of ByValueSaveOrUpdateEntity and EmployeeAttendanceCreator. On top of CachedEntity
  /// it stores an ObjectType and an optional object Guid.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("ObjectCreatorEntity")]
  public class ObjectCreatorEntity : Brarovo.Framework.Data.CachedEntity
  {
          				private ObjectType type;
  			/// <summary>
  			/// Null after the id-only constructor. Otherwise it holds whatever the three-argument
  			/// constructor received, null included.
  			/// </summary>
  			private System.Nullable<System.Guid> objectId;
              	
			protected ObjectCreatorEntity()
        {
        }

        /// <summary>
        /// Reached directly or through the derived classes' longer constructors; it stores type and
        /// objectId as given.
        /// </summary>
        public ObjectCreatorEntity(
			System.Guid id,
			ObjectType type,
			System.Nullable<System.Guid> objectId)
            : base(id)
        {
                                          this.type = type;
  							this.objectId = objectId;
              						}

        /// <summary>
        /// Leaves type at its default and objectId null, for derived constructors that set only the
        /// id.
        /// </summary>
        public ObjectCreatorEntity(System.Guid id)
            : base(id)
        {
                                }

        				public ObjectType Type { get { return this.type; } set { this.type = value;} }
		  
        				public System.Nullable<System.Guid> ObjectId { get { return this.objectId; } set { this.objectId = value;} }
		  
            	}

	
  /// <summary>
  /// CachedEntity wrapping a single OrderSalesData value.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("OrderSalesDataContainer")]
  public class OrderSalesDataContainer : Brarovo.Framework.Data.CachedEntity
  {
          				private OrderSalesData orderSalesData;
                	            	
			protected OrderSalesDataContainer()
        {
        }

        public OrderSalesDataContainer(
			System.Guid id,
			OrderSalesData orderSalesData)
            : base(id)
        {
                                                            this.orderSalesData = orderSalesData;
            }

        /// <summary>
        /// Sets only the id, leaving orderSalesData null until assigned.
        /// </summary>
        public OrderSalesDataContainer(System.Guid id)
            : base(id)
        {
                                }

        				public OrderSalesData OrderSalesData { get { return this.orderSalesData; } set { this.orderSalesData = value;} }
		  
            	}

	
  /// <summary>
  /// Holds four entity collections plus a revision number each for streets and customers. It has no
  /// identity base class.
  /// </summary>
  [Brarovo.Framework.Data.DataClass("FrontEntitiesBackup")]
  public class FrontEntitiesBackup
  {
          				/// <summary>
          				/// Nullable Int64, so an unknown revision stays distinct from zero. The
          				/// same holds for customersLocalRevision.
          				/// </summary>
          				private System.Nullable<System.Int64> streetsLocalRevision;
  			private System.Nullable<System.Int64> customersLocalRevision;
                	/// <summary>
                	/// Declared as ICollection but created as List, readonly and without a setter.
                	/// Each of the four collections exists under both constructors and is filled in
                	/// place.
                	/// </summary>
                	[Brarovo.Framework.Data.NotNullField]
				[Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.ICollection<Brarovo.Data.Reserve> reserves = new List<Reserve>();    				
				[Brarovo.Framework.Data.NotNullField]
				[Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.ICollection<Brarovo.Data.Delivery> deliveries = new List<Delivery>();    				
				[Brarovo.Framework.Data.NotNullField]
				[Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.ICollection<Brarovo.Data.Street> streets = new List<Street>();    				
				[Brarovo.Framework.Data.NotNullField]
				[Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.ICollection<Brarovo.Data.Customer> customers = new List<Customer>();    				
			protected FrontEntitiesBackup()
        {
        }

        /// <summary>
        /// Sets only the two revisions. The collections start empty because field initializers run
        /// before every constructor body.
        /// </summary>
        public FrontEntitiesBackup(
			System.Nullable<System.Int64> streetsLocalRevision,
			System.Nullable<System.Int64> customersLocalRevision)
        {
                                                    this.streetsLocalRevision = streetsLocalRevision;
  						this.customersLocalRevision = customersLocalRevision;
              					}

        				public System.Collections.Generic.ICollection<Brarovo.Data.Reserve> Reserves {get {return this.reserves;}}

        				public System.Collections.Generic.ICollection<Brarovo.Data.Delivery> Deliveries {get {return this.deliveries;}}

        				public System.Nullable<System.Int64> StreetsLocalRevision { get { return this.streetsLocalRevision; } set { this.streetsLocalRevision = value;} }
		  
                    public System.Collections.Generic.ICollection<Brarovo.Data.Street> Streets {get {return this.streets;}}

        				public System.Nullable<System.Int64> CustomersLocalRevision { get { return this.customersLocalRevision; } set { this.customersLocalRevision = value;} }
		  
                    public System.Collections.Generic.ICollection<Brarovo.Data.Customer> Customers {get {return this.customers;}}

            	}

}
