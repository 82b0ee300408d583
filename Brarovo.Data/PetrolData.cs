/*
 * Defines the data classes for the petrol section: station settings, section setup, storage
 * vessels with calibration rows, live fuelling-point state, controller and level-gauge devices
 * with their drivers, tasks, results and connection settings, session closing, and session reports
 * with per-tank and per-channel findings. Each class carries a DataClass name equal to its own
 * class name and is mostly private fields behind get/set properties, with SystemEventSeverity's
 * parsing as the only logic. Root entities take their id, and where present their name, through
 * base constructors. Collections marked NotNull are created in field initialisers and have no
 * setter, so callers change them in place.
 */
using Brarovo.Data.Properties;
using Brarovo.Framework.Data;
using sys=JetBrains.Annotations;

namespace Brarovo.Data
{
    /// <summary>
    /// Groups a section's vessels and fuelling points with its configuration. The parameterless
    /// constructor leaves all three null. The other constructor sets only the configuration, so
    /// Vessels and Points stay null until they are assigned.
    /// </summary>
    [DataClass("PetrolSectionSetup")]
    public class PetrolSectionSetup
    {
        /// <summary>
        /// A HashSet, so adding a vessel that is already present leaves one entry, by whatever
        /// equality PetrolVessel inherits.
        /// </summary>
        private System.Collections.Generic.HashSet<PetrolVessel> vessels;

        private System.Collections.Generic.HashSet<FuellingPoint> points;

        /// <summary>
        /// The one field that a constructor can set; the two sets are reached only through their
        /// setters.
        /// </summary>
        private PetrolSectionConfiguration configuration;

        public PetrolSectionSetup()
        {
        }

        public PetrolSectionSetup(PetrolSectionConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// The setter stores the given set reference itself, so the caller and this object share
        /// one set and later changes show up in both.
        /// </summary>
        public System.Collections.Generic.HashSet<PetrolVessel> Vessels
        {
            get
            {
                return this.vessels;
            }
            set
            {
                this.vessels = value;
            }
        }

        public System.Collections.Generic.HashSet<FuellingPoint> Points
        {
            get
            {
                return this.points;
            }
            set
            {
                this.points = value;
            }
        }

        public PetrolSectionConfiguration Configuration
        {
            get
            {
                return this.configuration;
            }
            set
            {
                this.configuration = value;
            }
        }
    }

    /// <summary>
    /// Station-wide petrol settings. Both constructors start from the field initialisers below,
    /// because C# runs field initialisers before any constructor body; fields without an
    /// initialiser hold their type's default.
    /// </summary>
    [DataClass("PetrolSetup")]
    public class PetrolSetup
    {
        /// <summary>
        /// Has no initialiser and no HasDefaultValue; it holds its type's default unless the second
        /// constructor or the setter sets it.
        /// </summary>
        private PrepayRequired petrolPrepayRequired;
        [HasDefaultValue]
        private bool autoCloseOrder;
        [HasDefaultValue]
        private int warnIfDispenserRemovedSeconds = 60;
        [HasDefaultValue]
        private int warnIfFuellingAllowedSeconds = 60;
        /// <summary>
        /// Defaults to 20 seconds, a third of the 60 used by the warning thresholds around it.
        /// </summary>
        [HasDefaultValue]
        private int commitIfFuellingStoppedForSeconds = 20;
        [HasDefaultValue]
        private int warnIfOrderNotClosedAfterFuellingSeconds = 60;
        [HasDefaultValue]
        private int warnIfNozzleNotHangedAfterPetrolFuelledSeconds = 60;
        /// <summary>
        /// Nullable but initialised to 0, so a new instance reports 0 rather than null; it is null
        /// only if a caller sets null explicitly.
        /// </summary>
        [HasDefaultValue]
        private decimal? prepayTolerance = 0;
        /// <summary>
        /// Only two boolean settings default to true, this one and loadPetrolPriceAtStart;
        /// autoCloseOrder, beepOnNozzleWasTakenOff and allowUseExternalController start false.
        /// </summary>
        [HasDefaultValue]
        private bool roundPetrolPrice = true;
        [HasDefaultValue]
        private bool beepOnNozzleWasTakenOff;
        [HasDefaultValue]
        private bool allowUseExternalController;
        [HasDefaultValue]
        private bool loadPetrolPriceAtStart = true;
        /// <summary>
        /// Nullable with no initialiser, so null stands for "not set" and stays distinct from any
        /// period value, including 0.
        /// </summary>
        private int? autoFuelGagingPeriod;

        public PetrolSetup()
        {
        }

        /// <summary>
        /// Sets only the prepay mode; every other field keeps the value from its initialiser or its
        /// type default.
        /// </summary>
        public PetrolSetup(PrepayRequired petrolPrepayRequired)
        {
            this.petrolPrepayRequired = petrolPrepayRequired;
        }

        public PrepayRequired PetrolPrepayRequired
        {
            get
            {
                return this.petrolPrepayRequired;
            }
            set
            {
                this.petrolPrepayRequired = value;
            }
        }

        public int WarnIfDispenserRemovedSeconds
        {
            get
            {
                return this.warnIfDispenserRemovedSeconds;
            }
            set
            {
                this.warnIfDispenserRemovedSeconds = value;
            }
        }

        public int WarnIfFuellingAllowedSeconds
        {
            get
            {
                return this.warnIfFuellingAllowedSeconds;
            }
            set
            {
                this.warnIfFuellingAllowedSeconds = value;
            }
        }

        public int CommitIfFuellingStoppedForSeconds
        {
            get
            {
                return this.commitIfFuellingStoppedForSeconds;
            }
            set
            {
                this.commitIfFuellingStoppedForSeconds = value;
            }
        }

        public int WarnIfOrderNotClosedAfterFuellingSeconds
        {
            get
            {
                return this.warnIfOrderNotClosedAfterFuellingSeconds;
            }
            set
            {
                this.warnIfOrderNotClosedAfterFuellingSeconds = value;
            }
        }

        public int WarnIfNozzleNotHangedAfterPetrolFuelledSeconds
        {
            get
            {
                return this.warnIfNozzleNotHangedAfterPetrolFuelledSeconds;
            }
            set
            {
                this.warnIfNozzleNotHangedAfterPetrolFuelledSeconds = value;
            }
        }

        public bool AutoCloseOrder
        {
            get
            {
                return this.autoCloseOrder;
            }
            set
            {
                this.autoCloseOrder = value;
            }
        }

        /// <summary>
        /// Returns the stored value unchanged: 0 from the initialiser, or null once a caller has
        /// cleared it.
        /// </summary>
        public decimal? PrepayTolerance
        {
            get
            {
                return this.prepayTolerance;
            }
            set
            {
                this.prepayTolerance = value;
            }
        }

        public bool RoundPetrolPrice
        {
            get
            {
                return this.roundPetrolPrice;
            }
            set
            {
                this.roundPetrolPrice = value;
            }
        }

        public bool BeepOnNozzleWasTakenOff
        {
            get
            {
                return this.beepOnNozzleWasTakenOff;
            }
            set
            {
                this.beepOnNozzleWasTakenOff = value;
            }
        }

        public bool AllowUseExternalController
        {
            get
            {
                return this.allowUseExternalController;
            }
            set
            {
                this.allowUseExternalController = value;
            }
        }

        public bool LoadPetrolPriceAtStart
        {
            get
            {
                return this.loadPetrolPriceAtStart;
            }
            set
            {
                this.loadPetrolPriceAtStart = value;
            }
        }

        public int? AutoFuelGagingPeriod
        {
            get
            {
                return this.autoFuelGagingPeriod;
            }
            set
            {
                this.autoFuelGagingPeriod = value;
            }
        }
    }

    /// <summary>
    /// Persisted root entity for one storage vessel; the id and localisable name live in
    /// LocalizableNamePersistedEntity. Number, capacity and the draining flag start at 0 or false,
    /// while the fuel product, calibration table and thermal coefficient can be null.
    /// </summary>
    [RootEntity]
    [DataClass("PetrolVessel")]
    public class PetrolVessel : LocalizableNamePersistedEntity
    {
        [HasDefaultValue]
        private int number;
        [HasDefaultValue]
        private int capacity;
        /// <summary>
        /// A Product reference with no initialiser, so a vessel built by either constructor has no
        /// fuel type until the setter runs.
        /// </summary>
        private Product petrolType;
        [HasDefaultValue]
        private bool isDrainingFromTanker;
        /// <summary>
        /// An ordered list of calibration rows. Unlike the report's findings lists it has no
        /// initialiser, so it is null until assigned, and code that reads it must allow for that.
        /// </summary>
        private System.Collections.Generic.List<VesselCalibrationItem> calibrationTable;
        private decimal? thermalExpansionCoefficient;

        /// <summary>
        /// Protected, so only derived types or reflection-based creation can make a vessel without
        /// an id and name; other code must use the public constructor.
        /// </summary>
        protected PetrolVessel() : base()
        {
        }

        public PetrolVessel(System.Guid id, LocalizableValue name) : base(id, name)
        {
        }

        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
            }
        }

        /// <summary>
        /// Capacity is an int, so fractional capacities can't be stored, unlike the decimal volumes
        /// in calibration rows and tank findings.
        /// </summary>
        public int Capacity
        {
            get
            {
                return this.capacity;
            }
            set
            {
                this.capacity = value;
            }
        }

        public Product PetrolType
        {
            get
            {
                return this.petrolType;
            }
            set
            {
                this.petrolType = value;
            }
        }

        public bool IsDrainingFromTanker
        {
            get
            {
                return this.isDrainingFromTanker;
            }
            set
            {
                this.isDrainingFromTanker = value;
            }
        }

        public System.Collections.Generic.List<VesselCalibrationItem> CalibrationTable
        {
            get
            {
                return this.calibrationTable;
            }
            set
            {
                this.calibrationTable = value;
            }
        }

        /// <summary>
        /// Null means that no coefficient is recorded; 0 is a separate, stored value.
        /// </summary>
        public decimal? ThermalExpansionCoefficient
        {
            get
            {
                return this.thermalExpansionCoefficient;
            }
            set
            {
                this.thermalExpansionCoefficient = value;
            }
        }
    }

    /// <summary>
    /// One row of a vessel's calibration table, pairing a level with a volume and a slope. All
    /// three are decimal and default to 0. Nothing in this class computes with them; it only stores
    /// the values it is given.
    /// </summary>
    [DataClass("VesselCalibrationItem")]
    public class VesselCalibrationItem
    {
        [HasDefaultValue]
        private decimal level;
        [HasDefaultValue]
        private decimal volume;
        [HasDefaultValue]
        private decimal slope;

        /// <summary>
        /// Calls to this constructor from C# raise an Obsolete warning; the three-argument
        /// constructor is the one meant for code.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public VesselCalibrationItem()
        {
        }

        /// <summary>
        /// Stores the three values as given, with no ordering or range check; a negative slope, for
        /// example, is kept.
        /// </summary>
        public VesselCalibrationItem(decimal level, decimal volume, decimal slope)
        {
            this.level = level;
            this.volume = volume;
            this.slope = slope;
        }

        public decimal Level
        {
            get
            {
                return this.level;
            }
            set
            {
                this.level = value;
            }
        }

        public decimal Volume
        {
            get
            {
                return this.volume;
            }
            set
            {
                this.volume = value;
            }
        }

        public decimal Slope
        {
            get
            {
                return this.slope;
            }
            set
            {
                this.slope = value;
            }
        }
    }

    /// <summary>
    /// Snapshot of one fuelling point's live state: status and its display name, per-nozzle
    /// statuses, current price and volume, a transaction id and a channel. Price, volume and
    /// channel are nullable, so a missing reading shows as null rather than 0.
    /// </summary>
    [DataClass("FuellingPointStateInfo")]
    public class FuellingPointStateInfo
    {
        private FuellingPointStatus state;
        private string stateName;
        /// <summary>
        /// Keyed by an int nozzle number. The constructor does not set it, so it stays null even
        /// after the six-argument constructor, until the setter is called.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, NozzleStatus> nozzleStates;
        private decimal? price;
        private decimal? volume;
        /// <summary>
        /// Held as a string, and nothing here checks its format or whether it is empty.
        /// </summary>
        private string transactionId;
        /// <summary>
        /// Null when no channel is passed to the constructor, so a channel of 0 stays distinct from
        /// "none".
        /// </summary>
        private int? fuellingChannel;

        protected FuellingPointStateInfo()
        {
        }

        /// <summary>
        /// Sets every field except nozzleStates, storing each value exactly as passed.
        /// </summary>
        public FuellingPointStateInfo(FuellingPointStatus state, string stateName, decimal? price, decimal? volume, string transactionId, int? fuellingChannel)
        {
            this.state = state;
            this.stateName = stateName;
            this.price = price;
            this.volume = volume;
            this.transactionId = transactionId;
            this.fuellingChannel = fuellingChannel;
        }

        public FuellingPointStatus State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }

        public string StateName
        {
            get
            {
                return this.stateName;
            }
            set
            {
                this.stateName = value;
            }
        }

        public System.Collections.Generic.Dictionary<int, NozzleStatus> NozzleStates
        {
            get
            {
                return this.nozzleStates;
            }
            set
            {
                this.nozzleStates = value;
            }
        }

        public decimal? Price
        {
            get
            {
                return this.price;
            }
            set
            {
                this.price = value;
            }
        }

        public decimal? Volume
        {
            get
            {
                return this.volume;
            }
            set
            {
                this.volume = value;
            }
        }

        public string TransactionId
        {
            get
            {
                return this.transactionId;
            }
            set
            {
                this.transactionId = value;
            }
        }

        public int? FuellingChannel
        {
            get
            {
                return this.fuellingChannel;
            }
            set
            {
                this.fuellingChannel = value;
            }
        }
    }

    /// <summary>
    /// Agent-managed device for a petrol controller; all of its state lives in AgentDevice. The
    /// four-argument constructor binds it to an agent id and a driver, while the two-argument one
    /// leaves them to the base class.
    /// </summary>
    [DataClass("PetrolController")]
    [RootEntity]
    public class PetrolController : AgentDevice
    {
        protected PetrolController() : base()
        {
        }

        public PetrolController(System.Guid id, LocalizableValue name, System.Guid? agentId, AgentDriver driver) : base(id, name, agentId, driver)
        {
        }

        public PetrolController(System.Guid id, LocalizableValue name) : base(id, name)
        {
        }

    }

    /// <summary>
    /// Common base type for petrol controller tasks. It adds no members to AgentTask, and its
    /// constructor passes success, id and deviceId straight to the base.
    /// </summary>
    [DataClass("PetrolControllerTask")]
    public class PetrolControllerTask : AgentTask
    {
        protected PetrolControllerTask() : base()
        {
        }

        public PetrolControllerTask(bool success, System.Guid? id, System.Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }

    /// <summary>
    /// A controller task that carries a command name and its argument as free strings; neither is
    /// checked here.
    /// </summary>
    [DataClass("PetrolControllerCommand")]
    public class PetrolControllerCommand : PetrolControllerTask
    {
        private string command;
        private string commandArg;

        protected PetrolControllerCommand() : base()
        {
        }

        /// <summary>
        /// The first three arguments go to the task base and the last two to this class, in that
        /// order.
        /// </summary>
        public PetrolControllerCommand(bool success, System.Guid? id, System.Guid? deviceId, string command, string commandArg) : base(success, id, deviceId)
        {
            this.command = command;
            this.commandArg = commandArg;
        }

        public string Command
        {
            get
            {
                return this.command;
            }
            set
            {
                this.command = value;
            }
        }

        public string CommandArg
        {
            get
            {
                return this.commandArg;
            }
            set
            {
                this.commandArg = value;
            }
        }
    }

    /// <summary>
    /// Result of a controller command: the standard agent result fields plus a Result string. The
    /// constructor forwards its first eight arguments, in order, to AgentOkDeviceResult and keeps
    /// only the last one itself.
    /// </summary>
    [DataClass("PetrolControllerCommandResult")]
    public class PetrolControllerCommandResult : AgentOkDeviceResult
    {
        private string result;

        protected PetrolControllerCommandResult() : base()
        {
        }

        public PetrolControllerCommandResult(System.Guid? agentId, long localTime, string name, System.Guid? taskId, bool success, string message, bool warnings, System.Guid? deviceId, string result) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.result = result;
        }

        public string Result
        {
            get
            {
                return this.result;
            }
            set
            {
                this.result = value;
            }
        }
    }

    /// <summary>
    /// Abstract, so only its concrete subclasses can be created. The subclasses shown add no
    /// members, so each one reports the same values from these read-only properties.
    /// </summary>
    [DataClass("PetrolControllerDriver")]
    public abstract class PetrolControllerDriver : AgentDriver
    {
        protected PetrolControllerDriver() : base()
        {
        }

        /// <summary>
        /// Name and Description come from the localized resources; the agent knows the driver
        /// by its model, the class name.
        /// </summary>
        public string Name
        {
            get { return Resources.PetrolControllerDriverName; }
        }

        public string Description
        {
            get { return Resources.PetrolControllerDriverDescription; }
        }

        public string AgentModel
        {
            // A fixed string, the same whichever concrete driver instance is asked.
            get { return "PetrolControllerDriver"; }
        }

        public AgentDriverType DriverType
        {
            // Fixed to AgentDriverType.Agent for every petrol controller driver.
            get { return AgentDriverType.Agent; }
        }

        /// <summary>
        /// Always false here, so these drivers are never reported as obsolete.
        /// </summary>
        public bool IsObsolete
        {
            get { return false; }
        }

    }

    /// <summary>
    /// Connection settings for a controller driver: a port number, a baud rate, a driver type
    /// string and an InfraLink settings string. The constructor stores all four without range
    /// checks, so a baud rate of 0, for example, is kept as 0.
    /// </summary>
    [DataClass("PetrolControllerDriverSettings")]
    public class PetrolControllerDriverSettings : DeviceSettings
    {
        private int portNumber;
        private int baudRate;
        /// <summary>
        /// A plain string, not a reference to one of the PetrolControllerDriver classes.
        /// </summary>
        private string driverType;
        /// <summary>
        /// An opaque string that is stored and returned unchanged; this class does not parse it.
        /// </summary>
        private string infraLinkSettings;

        protected PetrolControllerDriverSettings() : base()
        {
        }

        public PetrolControllerDriverSettings(int portNumber, int baudRate, string driverType, string infraLinkSettings) : base()
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.driverType = driverType;
            this.infraLinkSettings = infraLinkSettings;
        }

        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }

        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }

        public string DriverType
        {
            get
            {
                return this.driverType;
            }
            set
            {
                this.driverType = value;
            }
        }

        public string InfraLinkSettings
        {
            get
            {
                return this.infraLinkSettings;
            }
            set
            {
                this.infraLinkSettings = value;
            }
        }
    }

    /// <summary>
    /// Concrete controller driver with a public constructor; every value it reports comes from
    /// PetrolControllerDriver.
    /// </summary>
    [DataClass("PetrolControllerInfraLinkDriver")]
    public class PetrolControllerInfraLinkDriver : PetrolControllerDriver
    {
        public PetrolControllerInfraLinkDriver() : base()
        {
        }
    }

    /// <summary>
    /// A controller task with no payload; it differs from PetrolControllerTask only by its type and
    /// DataClass name.
    /// </summary>
    [DataClass("PetrolControllerTestTask")]
    public class PetrolControllerTestTask : PetrolControllerTask
    {
        protected PetrolControllerTestTask() : base()
        {
        }

        public PetrolControllerTestTask(bool success, System.Guid? id, System.Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }

    /// <summary>
    /// Concrete controller driver with no members of its own; like the InfraLink driver, it reports
    /// the base class values.
    /// </summary>
    [DataClass("PetrolControllerTopazDriver")]
    public class PetrolControllerTopazDriver : PetrolControllerDriver
	{
		public PetrolControllerTopazDriver() : base()
		{
		}
    }

    /// <summary>
    /// Agent-managed device for a level gauge, with the same constructor pattern as
    /// PetrolController: with or without an agent id and driver.
    /// </summary>
    [DataClass("PetrolLevelGauge")]
    [RootEntity]
    public class PetrolLevelGauge : AgentDevice
    {
        protected PetrolLevelGauge() : base()
        {
        }

        public PetrolLevelGauge(System.Guid id, LocalizableValue name, System.Guid? agentId, AgentDriver driver) : base(id, name, agentId, driver)
        {
        }

        public PetrolLevelGauge(System.Guid id, LocalizableValue name) : base(id, name)
        {
        }

    }

    /// <summary>
    /// Built like PetrolControllerDriver, but for level gauges, with its own resource strings and
    /// model string.
    /// </summary>
    [DataClass("PetrolLevelGaugeDriver")]
    public abstract class PetrolLevelGaugeDriver : AgentDriver
    {
        protected PetrolLevelGaugeDriver() : base()
        {
        }

        /// <summary>
        /// Name and Description come from the localized resources; the agent knows the driver
        /// by its model, the class name.
        /// </summary>
        public string Name
        {
            get { return Resources.PetrolLevelGaugeDriverName; }
        }

        public string Description
        {
            get { return Resources.PetrolLevelGaugeDriverDescription; }
        }

        public string AgentModel
        {
            // A fixed model string, shared by the Struna and Veeder-Root subclasses alike.
            get { return "PetrolLevelGaugeDriver"; }
        }

        public AgentDriverType DriverType
        {
            get { return AgentDriverType.Agent; }
        }

        public bool IsObsolete
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Concrete gauge driver with no members of its own.
    /// </summary>
    [DataClass("PetrolLevelGaugeStrunaDriver")]
    public class PetrolLevelGaugeStrunaDriver : PetrolLevelGaugeDriver
    {
        public PetrolLevelGaugeStrunaDriver() : base()
        {
        }
    }

    /// <summary>
    /// Concrete gauge driver with no members of its own; it reports the same values as the Struna
    /// driver.
    /// </summary>
    [DataClass("PetrolLevelGaugeVeederRootDriver")]
    public class PetrolLevelGaugeVeederRootDriver : PetrolLevelGaugeDriver
    {
        public PetrolLevelGaugeVeederRootDriver() : base()
        {
        }
    }

    /// <summary>
    /// Per-channel totals in a session report: a fuelling point number, the vessel linked to it,
    /// and nullable total volume and count. The parameterless constructor is public, so an empty
    /// instance has number 0 and null totals.
    /// </summary>
    [DataClass("ChannelFindings")]
    public class ChannelFindings
    {
        private int fuellingPointNumber;
        /// <summary>
        /// Holds a reference to a PetrolVessel, which the report can also list in its own Vessels
        /// set.
        /// </summary>
        private PetrolVessel vessel;
        private decimal? totalVolume;
        /// <summary>
        /// Declared decimal? even though it holds a count, so it can be fractional or null.
        /// </summary>
        private decimal? totalCount;

        public ChannelFindings()
        {
        }

        public ChannelFindings(int fuellingPointNumber, PetrolVessel vessel, decimal? totalVolume, decimal? totalCount)
        {
            this.fuellingPointNumber = fuellingPointNumber;
            this.vessel = vessel;
            this.totalVolume = totalVolume;
            this.totalCount = totalCount;
        }

        public int FuellingPointNumber
        {
            get
            {
                return this.fuellingPointNumber;
            }
            set
            {
                this.fuellingPointNumber = value;
            }
        }

        public PetrolVessel Vessel
        {
            get
            {
                return this.vessel;
            }
            set
            {
                this.vessel = value;
            }
        }

        public decimal? TotalVolume
        {
            get
            {
                return this.totalVolume;
            }
            set
            {
                this.totalVolume = value;
            }
        }

        public decimal? TotalCount
        {
            get
            {
                return this.totalCount;
            }
            set
            {
                this.totalCount = value;
            }
        }
    }

    /// <summary>
    /// Persisted root entity for closing petroleum sessions on one terminal. It records the session
    /// that caused the closing, a state, and the set of session ids that are to be closed.
    /// </summary>
    [RootEntity]
    [DataClass("PetroleumSessionClosing")]
    public class PetroleumSessionClosing : PersistedEntity
    {
        private PetroleumSessionClosingState state;
        private System.Guid terminalId;

        /// <summary>
        /// Non-nullable, so each closing built through a public constructor records a causing
        /// session.
        /// </summary>
        private System.Guid causingSession;

        /// <summary>
        /// Readonly and created at declaration, so it is never null for any constructor. Callers
        /// add or remove ids on the returned set, and an id added twice is kept once.
        /// </summary>
        [sys::NotNull]
        [HasDefaultValue]
        private readonly System.Collections.Generic.HashSet<System.Guid> sessionsToClose = new System.Collections.Generic.HashSet<System.Guid>();
        
        protected PetroleumSessionClosing() : base()
        {
        }

        /// <summary>
        /// The three-argument constructor below does the same but leaves State at its type's
        /// default.
        /// </summary>
        public PetroleumSessionClosing(System.Guid id, PetroleumSessionClosingState state, System.Guid terminalId, System.Guid causingSession) : base(id)
        {
            this.state = state;
            this.terminalId = terminalId;
            this.causingSession = causingSession;
            
        }

        /// <summary>
        /// Leaves State at its type's default; the four-argument constructor sets it explicitly.
        /// </summary>
        public PetroleumSessionClosing(System.Guid id, System.Guid terminalId, System.Guid causingSession) : base(id)
        {
            this.terminalId = terminalId;
            this.causingSession = causingSession;
        }

        public PetroleumSessionClosingState State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }

        public System.Guid TerminalId
        {
            get
            {
                return this.terminalId;
            }
            set
            {
                this.terminalId = value;
            }
        }

        public System.Guid CausingSession
        {
            get
            {
                return this.causingSession;
            }
            set
            {
                this.causingSession = value;
            }
        }

        /// <summary>
        /// Getter only: the set object can't be replaced, only changed in place.
        /// </summary>
        [sys::NotNull]
        public System.Collections.Generic.HashSet<System.Guid> SessionsToClose
        {
            get
            {
                return this.sessionsToClose;
            }
        }
    }

    /// <summary>
    /// Session report entity with a date, a number, related session ids, per-tank and per-channel
    /// findings, users, vessels and a department. The findings lists and users are readonly and
    /// created at construction, so they are never null. relatedSessions, vessels and department
    /// stay null until set.
    /// </summary>
    [DataClass("PetroleumSessionReport")]
    public class PetroleumSessionReport : SimpleDepartmentableEntity
    {
        private System.DateTime date;
        private int number;
        /// <summary>
        /// Not initialised, unlike the findings collections, so readers must check it for null.
        /// </summary>
        private System.Collections.Generic.HashSet<System.Guid> relatedSessions;

        /// <summary>
        /// A List keeps insertion order and can hold several findings for the same vessel.
        /// </summary>
        [sys::NotNull]
        [HasDefaultValue]
        private readonly System.Collections.Generic.List<TankFindings> tanksFindings = new System.Collections.Generic.List<TankFindings>();

        /// <summary>
        /// Also readonly and created here; ChannelsFindings exposes this same list for in-place
        /// changes.
        /// </summary>
        [HasDefaultValue]
        [sys::NotNull]
        private readonly System.Collections.Generic.List<ChannelFindings> channelsFindings = new System.Collections.Generic.List<ChannelFindings>();
		
		/// <summary>
		/// A HashSet of User, so adding the same user twice keeps one entry, by User's equality.
		/// </summary>
		[HasDefaultValue]
        [sys::NotNull]
        private readonly System.Collections.Generic.HashSet<User> users = new System.Collections.Generic.HashSet<User>();
        private System.Collections.Generic.HashSet<PetrolVessel> vessels;
        private DepartmentEntity department;

        protected PetroleumSessionReport() : base()
        {
        }

        public PetroleumSessionReport(System.Guid id, System.DateTime date, int number) : base(id)
        {
            this.date = date;
            this.number = number;
        }

        /// <summary>
        /// Number stays 0 with this constructor; use the three-argument one to set it.
        /// </summary>
        public PetroleumSessionReport(System.Guid id, System.DateTime date) : base(id)
        {
            this.date = date;
        }

        public System.DateTime Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
            }
        }

        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
            }
        }

        public System.Collections.Generic.HashSet<System.Guid> RelatedSessions
        {
            get
            {
                return this.relatedSessions;
            }
            set
            {
                this.relatedSessions = value;
            }
        }

        [sys::NotNull]
        public System.Collections.Generic.List<TankFindings> TanksFindings
        {
            get
            {
                return this.tanksFindings;
            }
        }

        [sys::NotNull]
        public System.Collections.Generic.List<ChannelFindings> ChannelsFindings
        {
            get
            {
                return this.channelsFindings;
            }
        }

        [sys::NotNull]
        public System.Collections.Generic.HashSet<User> Users
        {
            get
            {
                return this.users;
            }
        }

        public System.Collections.Generic.HashSet<PetrolVessel> Vessels
        {
            get
            {
                return this.vessels;
            }
            set
            {
                this.vessels = value;
            }
        }

        public DepartmentEntity Department
        {
            get
            {
                return this.department;
            }
            set
            {
                this.department = value;
            }
        }
    }

    /// <summary>
    /// Readings for one vessel in a report: level, temperature, volume, water level, density,
    /// weight and price. Each is nullable, so a missing reading is null rather than 0.
    /// </summary>
    [DataClass("TankFindings")]
    public class TankFindings
    {
        private PetrolVessel vessel;
        private decimal? level;
        private decimal? temperature;
        private decimal? volume;
        private decimal? waterLevel;
        private decimal? density;
        private decimal? weight;
        private decimal? petrolPrice;

        public TankFindings()
        {
        }

        /// <summary>
        /// Stores all eight values as given; a null vessel is accepted.
        /// </summary>
        public TankFindings(PetrolVessel vessel, decimal? level, decimal? temperature, decimal? volume, decimal? waterLevel, decimal? density, decimal? weight, decimal? petrolPrice)
        {
            this.vessel = vessel;
            this.level = level;
            this.temperature = temperature;
            this.volume = volume;
            this.waterLevel = waterLevel;
            this.density = density;
            this.weight = weight;
            this.petrolPrice = petrolPrice;
        }

        public PetrolVessel Vessel
        {
            get
            {
                return this.vessel;
            }
            set
            {
                this.vessel = value;
            }
        }

        public decimal? Level
        {
            get
            {
                return this.level;
            }
            set
            {
                this.level = value;
            }
        }

        public decimal? Temperature
        {
            get
            {
                return this.temperature;
            }
            set
            {
                this.temperature = value;
            }
        }

        public decimal? Volume
        {
            get
            {
                return this.volume;
            }
            set
            {
                this.volume = value;
            }
        }

        public decimal? WaterLevel
        {
            get
            {
                return this.waterLevel;
            }
            set
            {
                this.waterLevel = value;
            }
        }

        public decimal? Density
        {
            get
            {
                return this.density;
            }
            set
            {
                this.density = value;
            }
        }

        public decimal? Weight
        {
            get
            {
                return this.weight;
            }
            set
            {
                this.weight = value;
            }
        }

        public decimal? PetrolPrice
        {
            get
            {
                return this.petrolPrice;
            }
            set
            {
                this.petrolPrice = value;
            }
        }
    }

    /// <summary>
    /// A scale register task with no payload; success, id and deviceId go to ScaleRegisterTask.
    /// </summary>
    [DataClass("GetUnitTask")]
    public class GetUnitTask : ScaleRegisterTask
    {
        protected GetUnitTask() : base()
        {
        }

        public GetUnitTask(bool success, System.Guid? id, System.Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }

    /// <summary>
    /// An agent result that carries an int unit code. Its constructor forwards the first eight
    /// arguments to AgentOkDeviceResult, like PetrolControllerCommandResult does.
    /// </summary>
    [DataClass("ScaleUnitResult")]
    public class ScaleUnitResult : AgentOkDeviceResult
    {
        private int unit;

        protected ScaleUnitResult() : base()
        {
        }

        public ScaleUnitResult(System.Guid? agentId, long localTime, string name, System.Guid? taskId, bool success, string message, bool warnings, System.Guid? deviceId, int unit) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.unit = unit;
        }

        public int Unit
        {
            get
            {
                return this.unit;
            }
            set
            {
                this.unit = value;
            }
        }
    }

    /// <summary>
    /// Enum-like class with exactly three instances, INFO, WARNING and ERROR. The constructor is
    /// private, so code outside this class can only use these three.
    /// </summary>
    [DataClass("SystemEventSeverity")]
    [EnumClass]
    public class SystemEventSeverity : Brarovo.Common.Localization.LocalizableName<SystemEventSeverity>
    {
        /// <summary>
        /// Static readonly fields, so each instance is created once and shared by every caller.
        /// </summary>
        public static readonly SystemEventSeverity INFO = new SystemEventSeverity("INFO");

        public static readonly SystemEventSeverity WARNING = new SystemEventSeverity("WARNING");

        public static readonly SystemEventSeverity ERROR = new SystemEventSeverity("ERROR");

        private readonly string __value;

        private SystemEventSeverity(string __value) : base()
        {
            this.__value = __value;
            // The resource key is a fixed prefix plus the value; WARNING, for example, gives
            // SYSTEMEVENTSEVERITY_NAME_WARNING, and NameResId returns it.
            this.__nameResId = "SYSTEMEVENTSEVERITY_NAME_" + __value;
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "WARNING" returns the shared WARNING instance,
        /// while "warning", an unknown string or null ends in the ArgumentException.
        /// </summary>
        public static SystemEventSeverity Parse(string value)
        {
            string checkEnumReference;
            // Null skips the switch and goes straight to the exception below.
            if((checkEnumReference = value) != null)
            {
                switch(checkEnumReference)
                {
                    case "INFO":
                        return INFO;
                    case "WARNING":
                        return WARNING;
                    case "ERROR":
                        return ERROR;
                }
            }

            // The message is the prefix followed by the input; a null input leaves the prefix
            // alone.
            throw new System.ArgumentException("Undefined enum constant:" + value);
        }

        /// <summary>
        /// Builds a new array on each access, so callers can change the returned array without
        /// affecting the class; the order is INFO, WARNING, ERROR.
        /// </summary>
        public static SystemEventSeverity[] VALUES
        {
            get
            {
                return new SystemEventSeverity[]{INFO, WARNING, ERROR};
            }
        }

        /// <summary>
        /// Returns the raw string passed to the constructor, which Parse maps back to the same
        /// instance.
        /// </summary>
        public string _Value
        {
            get
            {
                return this.__value;
            }
        }

        private readonly string __nameResId;

        public override string NameResId
        {
            get
            {
                return this.__nameResId;
            }
        }
    }

    /// <summary>
    /// A row and column pair of ints. The parameterless constructor is protected, so code other
    /// than derived types must give both values, row first.
    /// </summary>
    [DataClass("IntegerPoint")]
    public class IntegerPoint
    {
        private int row;
        private int column;

        protected IntegerPoint()
        {
        }

        public IntegerPoint(int row, int column)
        {
            this.row = row;
            this.column = column;
        }

        public int Row
        {
            get
            {
                return this.row;
            }
            set
            {
                this.row = value;
            }
        }

        public int Column
        {
            get
            {
                return this.column;
            }
            set
            {
                this.column = value;
            }
        }
    }
}
