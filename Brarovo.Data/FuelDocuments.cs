/*
 * Holds the data records for fuel intake, tank gauging, petrol-session reporting and
 * fuelling-point setup. Intake and gauging documents each keep a department and a list of items.
 * Each item points back to its document, and gauging items carry a TankValues snapshot. List
 * records are flattened summaries of those documents, with sets of vessels and products for
 * display and filtering. PetroleumSessionReportFull gathers one session's data in one place:
 * per-vessel weight info built from start and end TankValues, incomes and expenses, sales,
 * per-register totals and discount lines. Apart from PetrolSectionConfiguration's fixed instances
 * and Parse, every class only stores and returns values; cross-record links use Guid identifiers
 * or object references and are never resolved here.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

#pragma warning disable 1591

namespace Brarovo.Data
{
	/// <summary>
	/// A fuel intake document. On top of AbstractDocument it adds a department, a list of intake
	/// lines and an optional tank-outcoming time. The public constructors only forward id, date,
	/// number and, optionally, status to the base class.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("FuelAcceptanceDocument")]
	public class FuelAcceptanceDocument : AbstractDocument
	{
		private DepartmentEntity department;
		
		
		/// <summary>
		/// Created with the object and readonly, so Items never returns null and the list cannot be
		/// swapped, only mutated. Adding an item here does not set that item's Document, and
		/// setting an item's Document does not add it here, so callers must keep both sides matched
		/// by hand.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue] [NotNull]
		private readonly System.Collections.Generic.List<FuelAcceptanceDocumentItem> items = new System.Collections.Generic.List<FuelAcceptanceDocumentItem>();
		
		/// <summary>
		/// Null until assigned through the property; no constructor takes it.
		/// </summary>
		private System.Nullable<System.DateTime> fuelTankOutcoming;
		
		/// <summary>
		/// Leaves department and fuelTankOutcoming null and the item list empty. Because it is
		/// protected, only subclasses or reflection-based code can call it.
		/// </summary>
		protected FuelAcceptanceDocument()
		{
		}
		
		public FuelAcceptanceDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
		{
		}
		
		/// <summary>
		/// Same as the overload above without a status argument, so the status becomes whatever
		/// AbstractDocument's three-argument constructor chooses.
		/// </summary>
		public FuelAcceptanceDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber) : base(id, dateIncoming, documentNumber)
		{
		}
		
		public DepartmentEntity Department
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.department;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.department = value;
			}
		}
		
		/// <summary>
		/// Get-only, so the contents can be replaced only through the same instance, for example
		/// with Clear followed by AddRange. Any other holder of the reference sees those changes at
		/// once.
		/// </summary>
		[NotNull]
		public System.Collections.Generic.List<FuelAcceptanceDocumentItem> Items
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.items;
			}
		}
		
		public System.Nullable<System.DateTime> FuelTankOutcoming
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.fuelTankOutcoming;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.fuelTankOutcoming = value;
			}
		}
	}
	
	/// <summary>
	/// One line of a fuel intake document. The base class carries product and amount. This class
	/// adds the receiving vessel, a status, truck temperature, a start and end time, recorded
	/// volume and weight, and Guid links to gauging records and an invoice.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("FuelAcceptanceDocumentItem")]
	public class FuelAcceptanceDocumentItem : AbstractProductDocumentItem
	{
		/// <summary>
		/// A back reference to the owning document. Nothing here keeps it matched with that
		/// document's Items list.
		/// </summary>
		private FuelAcceptanceDocument document;
		
		private PetrolVessel vessel;
		
		private FuelAcceptanceStatus status;
		
		private System.Nullable<decimal> temperatureInFuelTruck;
		
		/// <summary>
		/// The gauging link and the invoice link below hold identifiers only. Turning them into
		/// records is left to the caller, and no constructor sets them, so each stays null until it
		/// is assigned through its property.
		/// </summary>
		private System.Nullable<System.Guid> fuelGagingBefore;
		
		private System.Nullable<System.Guid> fuelGagingAfter;
		
		private System.Nullable<System.Guid> invoice;
		
		/// <summary>
		/// Start and end are independent nullables; nothing here checks that the end comes after
		/// the start or that both are present.
		/// </summary>
		private System.Nullable<System.DateTime> startFuelAcceptance;
		
		private System.Nullable<System.DateTime> endFuelAcceptance;
		
		/// <summary>
		/// Volume and weight are kept apart from the base amount, and nothing in this class derives
		/// one from another.
		/// </summary>
		private System.Nullable<decimal> realVolume;
		
		private System.Nullable<decimal> realWeight;
		
		protected FuelAcceptanceDocumentItem()
		{
		}
		
		/// <summary>
		/// Sets every field of this class except fuelGagingBefore, fuelGagingAfter and invoice,
		/// which stay null. Id, number, product and amount go to the base class. The new item is
		/// not added to document.Items; the caller has to do that.
		/// </summary>
		public FuelAcceptanceDocumentItem(System.Guid id, int num, Product product, decimal amount, FuelAcceptanceDocument document, PetrolVessel vessel, FuelAcceptanceStatus status, System.Nullable<decimal> temperatureInFuelTruck, System.Nullable<System.DateTime> startFuelAcceptance, System.Nullable<System.DateTime> endFuelAcceptance, System.Nullable<decimal> realVolume, System.Nullable<decimal> realWeight) : base(id, num, product, amount)
		{
			this.document = document;
			this.vessel = vessel;
			this.status = status;
			this.temperatureInFuelTruck = temperatureInFuelTruck;
			this.startFuelAcceptance = startFuelAcceptance;
			this.endFuelAcceptance = endFuelAcceptance;
			this.realVolume = realVolume;
			this.realWeight = realWeight;
		}
		
		/// <summary>
		/// Fills only the base-class fields. Document, vessel and every nullable value stay null,
		/// and status keeps its type's default until it is assigned.
		/// </summary>
		public FuelAcceptanceDocumentItem(System.Guid id, Product product, decimal amount) : base(id, product, amount)
		{
		}
		
		/// <summary>
		/// Reassigning this moves only the back reference. Neither the old nor the new document's
		/// Items list is touched.
		/// </summary>
		public FuelAcceptanceDocument Document
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.document;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.document = value;
			}
		}
		
		public PetrolVessel Vessel
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.vessel;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.vessel = value;
			}
		}
		
		/// <summary>
		/// Stored as given; nothing here checks how it relates to the timing or measured fields.
		/// </summary>
		public FuelAcceptanceStatus Status
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.status;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.status = value;
			}
		}
		
		public System.Nullable<decimal> TemperatureInFuelTruck
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.temperatureInFuelTruck;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.temperatureInFuelTruck = value;
			}
		}
		
		/// <summary>
		/// A bare identifier with no loaded record behind it. Setting it does not check that a
		/// matching gauging item exists.
		/// </summary>
		public System.Nullable<System.Guid> FuelGagingBefore
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.fuelGagingBefore;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.fuelGagingBefore = value;
			}
		}
		
		public System.Nullable<System.Guid> FuelGagingAfter
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.fuelGagingAfter;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.fuelGagingAfter = value;
			}
		}
		
		public System.Nullable<System.Guid> Invoice
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.invoice;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.invoice = value;
			}
		}
		
		/// <summary>
		/// Independent of EndFuelAcceptance; either may be null while the other holds a value.
		/// </summary>
		public System.Nullable<System.DateTime> StartFuelAcceptance
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.startFuelAcceptance;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.startFuelAcceptance = value;
			}
		}
		
		public System.Nullable<System.DateTime> EndFuelAcceptance
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.endFuelAcceptance;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.endFuelAcceptance = value;
			}
		}
		
		public System.Nullable<decimal> RealVolume
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.realVolume;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.realVolume = value;
			}
		}
		
		public System.Nullable<decimal> RealWeight
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.realWeight;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.realWeight = value;
			}
		}
	}
	
	/// <summary>
	/// A flattened summary row for listing intake documents. The base class takes the document
	/// identity, date, number, type, processed and deleted flags, audit fields, comment and
	/// summary. This class adds the sets of vessels and products involved, the tank-outcoming time
	/// and the incoming numbers.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("FuelAcceptanceListRecord")]
	public class FuelAcceptanceListRecord : AbstractDocumentListRecord
	{
		/// <summary>
		/// Starts empty and never null. Whether two vessels count as duplicates depends on
		/// PetrolVessel's own equality, so adding the same vessel twice leaves one entry only if
		/// that equality says they match.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue] [NotNull]
		private readonly System.Collections.Generic.HashSet<PetrolVessel> vessels = new System.Collections.Generic.HashSet<PetrolVessel>();
		
		[Brarovo.Framework.Data.HasDefaultValue] [NotNull]
		private readonly System.Collections.Generic.HashSet<Product> products = new System.Collections.Generic.HashSet<Product>();
		
		private System.Nullable<System.DateTime> fuelTankOutcoming;
		
		/// <summary>
		/// Unlike the two sets above, this one is not initialized and can be replaced through its
		/// setter. It is null until assigned, so check for null before iterating. With the default
		/// string comparer, matching is ordinal and case-sensitive, so "A1" and "a1" are stored as
		/// two entries.
		/// </summary>
		private System.Collections.Generic.HashSet<string> incomingNumbers;
		
		protected FuelAcceptanceListRecord()
		{
		}
		
		/// <summary>
		/// Forwards every argument to the base class. The vessel and product sets start empty, and
		/// fuelTankOutcoming and incomingNumbers stay null.
		/// </summary>
		public FuelAcceptanceListRecord(System.Nullable<System.Guid> documentID, System.Nullable<System.DateTime> date, string number, DocumentType type, bool processed, bool deleted, System.Nullable<System.DateTime> dateCreated, System.Nullable<System.DateTime> dateModified, User userCreated, User userModified, string comment, string documentSummary) : base(documentID, date, number, type, processed, deleted, dateCreated, dateModified, userCreated, userModified, comment, documentSummary)
		{
		}
		
		/// <summary>
		/// Get-only and never null; fill it through Add or UnionWith on the returned set.
		/// </summary>
		[NotNull]
		public System.Collections.Generic.HashSet<PetrolVessel> Vessels
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.vessels;
			}
		}
		
		[NotNull]
		public System.Collections.Generic.HashSet<Product> Products
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.products;
			}
		}
		
		public System.Nullable<System.DateTime> FuelTankOutcoming
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.fuelTankOutcoming;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.fuelTankOutcoming = value;
			}
		}
		
		public System.Collections.Generic.HashSet<string> IncomingNumbers
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.incomingNumbers;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.incomingNumbers = value;
			}
		}
	}
	
	/// <summary>
	/// A fuel gauging document with a department, a list of gauging lines and a gauging type. Both
	/// public constructors require the type, so only the protected constructor can leave it unset.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("FuelGagingDocument")]
	public class FuelGagingDocument : AbstractDocument
	{
		private DepartmentEntity department;
		
		/// <summary>
		/// Readonly and never null. As with intake documents, items added here keep whatever
		/// Document they already hold, and an item's Document pointing here does not put it in this
		/// list.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue] [NotNull]
		private readonly System.Collections.Generic.List<FuelGagingDocumentItem> items = new System.Collections.Generic.List<FuelGagingDocumentItem>();
		
		/// <summary>
		/// Set by both public constructors; the protected constructor leaves it at its type's
		/// default until it is assigned through the property.
		/// </summary>
		private FuelGagingType fuelGagingType;
		
		protected FuelGagingDocument()
		{
		}
		
		/// <summary>
		/// Sets the type after the base constructor has run, so base-class logic cannot see it
		/// during construction.
		/// </summary>
		public FuelGagingDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, DocumentStatus status, FuelGagingType fuelGagingType) : base(id, dateIncoming, documentNumber, status)
		{
			this.fuelGagingType = fuelGagingType;
		}
		
		/// <summary>
		/// The same as the overload above, but the status is left to AbstractDocument's
		/// three-argument constructor.
		/// </summary>
		public FuelGagingDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, FuelGagingType fuelGagingType) : base(id, dateIncoming, documentNumber)
		{
			this.fuelGagingType = fuelGagingType;
		}
		
		public DepartmentEntity Department
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.department;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.department = value;
			}
		}
		
		/// <summary>
		/// Get-only; change the contents in place rather than expecting to assign a new list.
		/// </summary>
		[NotNull]
		public System.Collections.Generic.List<FuelGagingDocumentItem> Items
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.items;
			}
		}
		
		public FuelGagingType FuelGagingType
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.fuelGagingType;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.fuelGagingType = value;
			}
		}
	}
	
	/// <summary>
	/// One vessel's reading within a gauging document. It holds a TankValues snapshot, a
	/// calibration-table flag, an optional density, the measurement time, a nullable deleted flag
	/// and an optional link to an intake item by identifier.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("FuelGagingDocumentItem")]
	public class FuelGagingDocumentItem : AbstractProductDocumentItem
	{
		private FuelGagingDocument document;
		
		private PetrolVessel vessel;
		
		/// <summary>
		/// A class reference: if the same TankValues instance is assigned to two items, or also
		/// used in a report, changing it through one holder also changes what the others see.
		/// </summary>
		private TankValues tankValues;
		
		/// <summary>
		/// A plain flag; nothing in this class reads it or changes other values because of it.
		/// </summary>
		private bool useCalibrationTable;
		
		private System.Nullable<decimal> realDensity;
		
		private System.Nullable<System.DateTime> measureDate;
		
		/// <summary>
		/// Has three states. Null is distinct from false, so test it with == true or
		/// GetValueOrDefault() instead of assuming that null means not deleted.
		/// </summary>
		private System.Nullable<bool> deleted;
		
		/// <summary>
		/// The identifier of an intake item. No constructor sets it, so it stays null until
		/// assigned.
		/// </summary>
		private System.Nullable<System.Guid> fuelAcceptanceItem;
		
		protected FuelGagingDocumentItem()
		{
		}
		
		/// <summary>
		/// Sets every field of this class except fuelAcceptanceItem, which stays null. It does not
		/// add the new item to document.Items.
		/// </summary>
		public FuelGagingDocumentItem(System.Guid id, int num, Product product, decimal amount, FuelGagingDocument document, PetrolVessel vessel, TankValues tankValues, bool useCalibrationTable, System.Nullable<decimal> realDensity, System.Nullable<System.DateTime> measureDate, System.Nullable<bool> deleted) : base(id, num, product, amount)
		{
			this.document = document;
			this.vessel = vessel;
			this.tankValues = tankValues;
			this.useCalibrationTable = useCalibrationTable;
			this.realDensity = realDensity;
			this.measureDate = measureDate;
			this.deleted = deleted;
		}
		
		/// <summary>
		/// Fills only the base-class fields. Document, vessel and tankValues are null,
		/// useCalibrationTable is false and the nullables are empty.
		/// </summary>
		public FuelGagingDocumentItem(System.Guid id, Product product, decimal amount) : base(id, product, amount)
		{
		}
		
		public FuelGagingDocument Document
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.document;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.document = value;
			}
		}
		
		public PetrolVessel Vessel
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.vessel;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.vessel = value;
			}
		}
		
		/// <summary>
		/// Returns the stored reference itself, so callers that change its properties change this
		/// item's reading in place.
		/// </summary>
		public TankValues TankValues
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.tankValues;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.tankValues = value;
			}
		}
		
		public bool UseCalibrationTable
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.useCalibrationTable;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.useCalibrationTable = value;
			}
		}
		
		public System.Nullable<decimal> RealDensity
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.realDensity;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.realDensity = value;
			}
		}
		
		public System.Nullable<System.DateTime> MeasureDate
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.measureDate;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.measureDate = value;
			}
		}
		
		/// <summary>
		/// Nullable, unlike the non-nullable deleted flag that the list records pass to their base
		/// class.
		/// </summary>
		public System.Nullable<bool> Deleted
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.deleted;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.deleted = value;
			}
		}
		
		public System.Nullable<System.Guid> FuelAcceptanceItem
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.fuelAcceptanceItem;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.fuelAcceptanceItem = value;
			}
		}
	}
	
	/// <summary>
	/// A flattened summary row for gauging documents. The constructor forwards the common record
	/// fields to the base class and also stores the gauging type.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("FuelGagingListRecord")]
	public class FuelGagingListRecord : AbstractDocumentListRecord
	{
		/// <summary>
		/// Starts empty and is never null; vessels are told apart by PetrolVessel's own equality.
		/// </summary>
		[NotNull] [Brarovo.Framework.Data.HasDefaultValue]
		private readonly System.Collections.Generic.HashSet<PetrolVessel> vessels = new System.Collections.Generic.HashSet<PetrolVessel>();
		
		private FuelGagingType fuelGagingType;
		
		protected FuelGagingListRecord()
		{
		}
		
		/// <summary>
		/// The vessel set is not filled here and starts empty; populate it after construction.
		/// </summary>
		public FuelGagingListRecord(System.Nullable<System.Guid> documentID, System.Nullable<System.DateTime> date, string number, DocumentType type, bool processed, bool deleted, System.Nullable<System.DateTime> dateCreated, System.Nullable<System.DateTime> dateModified, User userCreated, User userModified, string comment, string documentSummary, FuelGagingType fuelGagingType) : base(documentID, date, number, type, processed, deleted, dateCreated, dateModified, userCreated, userModified, comment, documentSummary)
		{
			this.fuelGagingType = fuelGagingType;
		}
		
		public FuelGagingType FuelGagingType
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.fuelGagingType;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.fuelGagingType = value;
			}
		}
		
		[NotNull]
		public System.Collections.Generic.HashSet<PetrolVessel> Vessels
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.vessels;
			}
		}
	}
	
	/// <summary>
	/// A snapshot of one tank's readings: level, temperature, volume, density, weight and water
	/// level, each of which may be null. Nothing in this class computes one value from the others
	/// or checks that they agree.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("TankValues")]
	public class TankValues
	{
		private System.Nullable<decimal> temperature;
		
		private System.Nullable<decimal> volume;
		
		private System.Nullable<decimal> density;
		
		private System.Nullable<decimal> weight;
		
		private System.Nullable<decimal> waterLevel;
		
		/// <summary>
		/// Leaves all six readings null; only subclasses or reflection-based code can reach it.
		/// </summary>
		protected TankValues()
		{
		}
		
		/// <summary>
		/// Copies each argument unchanged into the field of the same name. For example,
		/// TankValues(120m, 15m, null, 0.74m, null, 0m) keeps volume and weight null instead of
		/// deriving them from level or density.
		/// </summary>
		public TankValues(System.Nullable<decimal> level, System.Nullable<decimal> temperature, System.Nullable<decimal> volume, System.Nullable<decimal> density, System.Nullable<decimal> weight, System.Nullable<decimal> waterLevel)
		{
			this.level = level;
			this.temperature = temperature;
			this.volume = volume;
			this.density = density;
			this.weight = weight;
			this.waterLevel = waterLevel;
		}
		
		/// <summary>
		/// Declared after the constructor, which has no effect: C# instance fields exist before any
		/// constructor body runs, whatever their position.
		/// </summary>
		private System.Nullable<decimal> level;
		
		public System.Nullable<decimal> Level
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.level;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.level = value;
			}
		}
		
		public System.Nullable<decimal> Temperature
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.temperature;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.temperature = value;
			}
		}
		
		public System.Nullable<decimal> Volume
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.volume;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.volume = value;
			}
		}
		
		public System.Nullable<decimal> Density
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.density;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.density = value;
			}
		}
		
		public System.Nullable<decimal> Weight
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.weight;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.weight = value;
			}
		}
		
		public System.Nullable<decimal> WaterLevel
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.waterLevel;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.waterLevel = value;
			}
		}
	}
	
	/// <summary>
	/// One discount line of a session report: the product, its price, the discount name, the amount
	/// and the money before and after the discount. Only sumAfterDiscount is non-nullable.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("PetroleumSessionReportDiscountInfo")]
	public class PetroleumSessionReportDiscountInfo
	{
		private Product petrol;
		
		private System.Nullable<decimal> petrolPrice;
		
		private string discountName;
		
		/// <summary>
		/// Starts at zero when the protected constructor is used.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal sumAfterDiscount;
		
		private System.Nullable<decimal> discountSum;
		
		private System.Nullable<decimal> amount;
		
		protected PetroleumSessionReportDiscountInfo()
		{
		}
		
		/// <summary>
		/// Stores each argument as given. Nothing here computes sumAfterDiscount from price, amount
		/// and discount sum or checks that they agree.
		/// </summary>
		public PetroleumSessionReportDiscountInfo(Product petrol, System.Nullable<decimal> petrolPrice, string discountName, decimal sumAfterDiscount, System.Nullable<decimal> discountSum, System.Nullable<decimal> amount)
		{
			this.petrol = petrol;
			this.petrolPrice = petrolPrice;
			this.discountName = discountName;
			this.sumAfterDiscount = sumAfterDiscount;
			this.discountSum = discountSum;
			this.amount = amount;
		}
		
		/// <summary>
		/// Sets only sumAfterDiscount; the product and discount name stay null and every nullable
		/// stays empty.
		/// </summary>
		public PetroleumSessionReportDiscountInfo(decimal sumAfterDiscount)
		{
			this.sumAfterDiscount = sumAfterDiscount;
		}
		
		public Product Petrol
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.petrol;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.petrol = value;
			}
		}
		
		public System.Nullable<decimal> PetrolPrice
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.petrolPrice;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.petrolPrice = value;
			}
		}
		
		public string DiscountName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.discountName;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.discountName = value;
			}
		}
		
		public decimal SumAfterDiscount
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.sumAfterDiscount;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.sumAfterDiscount = value;
			}
		}
		
		public System.Nullable<decimal> DiscountSum
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.discountSum;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.discountSum = value;
			}
		}
		
		public System.Nullable<decimal> Amount
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.amount;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.amount = value;
			}
		}
	}
	
	/// <summary>
	/// Collects everything for one session report. It keeps the current and previous reports,
	/// per-vessel weight info, incomes and expenses, sales, per-register totals, discount lines,
	/// users, sessions and the department identifier.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("PetroleumSessionReportFull")]
	public class PetroleumSessionReportFull
	{
		private PetroleumSessionReport currentReport;
		
		private PetroleumSessionReport previousReport;
		
		/// <summary>
		/// Keyed by vessel through PetrolVessel's own equality. Add throws ArgumentException when
		/// the key is already present, while the indexer setter replaces the existing value.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue] [NotNull]
		private readonly System.Collections.Generic.Dictionary<PetrolVessel, PetroleumSessionReportWeightInfo> reportWeightInfo = new System.Collections.Generic.Dictionary<PetrolVessel, PetroleumSessionReportWeightInfo>();
		
		/// <summary>
		/// This list and sales below are not initialized. Each stays null until assigned, so read
		/// them with a null check.
		/// </summary>
		private System.Collections.Generic.List<PetroleumSessionReportIncomesAndExpences> incomesAndExpences;
		
		private System.Collections.Generic.List<PetroleumSessionReportSales> sales;
		
		/// <summary>
		/// Keyed by cash register and never null; the same Add versus indexer rule applies as for
		/// the weight info.
		/// </summary>
		[NotNull] [Brarovo.Framework.Data.HasDefaultValue]
		private readonly System.Collections.Generic.Dictionary<CashRegister, PetroleumSessionReportSalesByCashRegister> salesByCashRegister = new System.Collections.Generic.Dictionary<CashRegister, PetroleumSessionReportSalesByCashRegister>();
		
		/// <summary>
		/// Readonly and never null; discount lines are appended in place.
		/// </summary>
		[NotNull] [Brarovo.Framework.Data.HasDefaultValue]
		private readonly System.Collections.Generic.List<PetroleumSessionReportDiscountInfo> discountInfo = new System.Collections.Generic.List<PetroleumSessionReportDiscountInfo>();
		
		/// <summary>
		/// Users and sessions are settable sets that stay null until assigned.
		/// </summary>
		private System.Collections.Generic.HashSet<User> users;
		
		private System.Collections.Generic.HashSet<CafeSessionInfo> sessions;
		
		/// <summary>
		/// Set by both public constructors.
		/// </summary>
		private System.Guid departmentId;
		
		protected PetroleumSessionReportFull()
		{
		}
		
		/// <summary>
		/// Stores both reports and the department; every collection keeps its initial state, empty
		/// or null.
		/// </summary>
		public PetroleumSessionReportFull(PetroleumSessionReport currentReport, PetroleumSessionReport previousReport, System.Guid departmentId)
		{
			this.currentReport = currentReport;
			this.previousReport = previousReport;
			this.departmentId = departmentId;
		}
		
		/// <summary>
		/// Only the department is set; both reports stay null until they are assigned.
		/// </summary>
		public PetroleumSessionReportFull(System.Guid departmentId)
		{
			this.departmentId = departmentId;
		}
		
		public PetroleumSessionReport CurrentReport
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.currentReport;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.currentReport = value;
			}
		}
		
		public PetroleumSessionReport PreviousReport
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.previousReport;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.previousReport = value;
			}
		}
		
		/// <summary>
		/// Get-only; to rebuild it, clear and refill the same dictionary.
		/// </summary>
		[NotNull]
		public System.Collections.Generic.Dictionary<PetrolVessel, PetroleumSessionReportWeightInfo> ReportWeightInfo
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.reportWeightInfo;
			}
		}
		
		public System.Collections.Generic.List<PetroleumSessionReportIncomesAndExpences> IncomesAndExpences
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.incomesAndExpences;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.incomesAndExpences = value;
			}
		}
		
		public System.Collections.Generic.List<PetroleumSessionReportSales> Sales
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.sales;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.sales = value;
			}
		}
		
		[NotNull]
		public System.Collections.Generic.Dictionary<CashRegister, PetroleumSessionReportSalesByCashRegister> SalesByCashRegister
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.salesByCashRegister;
			}
		}
		
		[NotNull]
		public System.Collections.Generic.List<PetroleumSessionReportDiscountInfo> DiscountInfo
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.discountInfo;
			}
		}
		
		public System.Collections.Generic.HashSet<User> Users
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.users;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.users = value;
			}
		}
		
		public System.Collections.Generic.HashSet<CafeSessionInfo> Sessions
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.sessions;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.sessions = value;
			}
		}
		
		public System.Guid DepartmentId
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.departmentId;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.departmentId = value;
			}
		}
	}
	
	/// <summary>
	/// One income or expense row of a session report. It keeps the document type, date, product,
	/// supplier as a User, document number, density, temperature, and volume and weight each both
	/// as stated and as Fact. Every field is set by the single public constructor.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("PetroleumSessionReportIncomesAndExpences")]
	public class PetroleumSessionReportIncomesAndExpences
	{
		private DocumentType type;
		
		private System.Nullable<System.DateTime> date;
		
		private Product petrol;
		
		private User supplier;
		
		private string documentNumber;
		
		private System.Nullable<decimal> density;
		
		private System.Nullable<decimal> volume;
		
		/// <summary>
		/// Stored next to volume, and weightFact next to weight; nothing here compares them or
		/// computes a difference.
		/// </summary>
		private System.Nullable<decimal> volumeFact;
		
		private System.Nullable<decimal> weight;
		
		private System.Nullable<decimal> weightFact;
		
		private System.Nullable<decimal> temperature;
		
		protected PetroleumSessionReportIncomesAndExpences()
		{
		}
		
		/// <summary>
		/// Copies each argument unchanged. Any of the nullable readings may be absent without
		/// affecting the others.
		/// </summary>
		public PetroleumSessionReportIncomesAndExpences(DocumentType type, System.Nullable<System.DateTime> date, Product petrol, User supplier, string documentNumber, System.Nullable<decimal> density, System.Nullable<decimal> volume, System.Nullable<decimal> volumeFact, System.Nullable<decimal> weight, System.Nullable<decimal> weightFact, System.Nullable<decimal> temperature)
		{
			this.type = type;
			this.date = date;
			this.petrol = petrol;
			this.supplier = supplier;
			this.documentNumber = documentNumber;
			this.density = density;
			this.volume = volume;
			this.volumeFact = volumeFact;
			this.weight = weight;
			this.weightFact = weightFact;
			this.temperature = temperature;
		}
		
		public DocumentType Type
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.type;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.type = value;
			}
		}
		
		public System.Nullable<System.DateTime> Date
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.date;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.date = value;
			}
		}
		
		public Product Petrol
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.petrol;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.petrol = value;
			}
		}
		
		public User Supplier
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.supplier;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.supplier = value;
			}
		}
		
		public string DocumentNumber
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.documentNumber;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.documentNumber = value;
			}
		}
		
		public System.Nullable<decimal> Density
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.density;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.density = value;
			}
		}
		
		public System.Nullable<decimal> Volume
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.volume;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.volume = value;
			}
		}
		
		public System.Nullable<decimal> VolumeFact
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.volumeFact;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.volumeFact = value;
			}
		}
		
		public System.Nullable<decimal> Weight
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.weight;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.weight = value;
			}
		}
		
		public System.Nullable<decimal> WeightFact
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.weightFact;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.weightFact = value;
			}
		}
		
		public System.Nullable<decimal> Temperature
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.temperature;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.temperature = value;
			}
		}
	}
	
	/// <summary>
	/// One sales row per product in a session report. Unlike most classes here, its parameterless
	/// constructor is public, so callers can create an empty row and fill it through the setters.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("PetroleumSessionReportSales")]
	public class PetroleumSessionReportSales
	{
		/// <summary>
		/// Neither constructor sets it, so it is null until assigned, even after the three-argument
		/// constructor.
		/// </summary>
		private System.Collections.Generic.HashSet<PaymentType> paymentTypes;
		
		private Product petrol;
		
		private System.Nullable<decimal> petrolAmount;
		
		private System.Nullable<decimal> price;
		
		public PetroleumSessionReportSales()
		{
		}
		
		/// <summary>
		/// Sets product, amount and price; payment types stay null.
		/// </summary>
		public PetroleumSessionReportSales(Product petrol, System.Nullable<decimal> petrolAmount, System.Nullable<decimal> price)
		{
			this.petrol = petrol;
			this.petrolAmount = petrolAmount;
			this.price = price;
		}
		
		public System.Collections.Generic.HashSet<PaymentType> PaymentTypes
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.paymentTypes;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.paymentTypes = value;
			}
		}
		
		public Product Petrol
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.petrol;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.petrol = value;
			}
		}
		
		public System.Nullable<decimal> PetrolAmount
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.petrolAmount;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.petrolAmount = value;
			}
		}
		
		public System.Nullable<decimal> Price
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.price;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.price = value;
			}
		}
	}
	
	/// <summary>
	/// Cash-register totals for one session: starting and ending cash, petrol and other product
	/// sales, storno sum and count, Z-report value, pay income, and the set of fiscal session
	/// numbers covered.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("PetroleumSessionReportSalesByCashRegister")]
	public class PetroleumSessionReportSalesByCashRegister
	{
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal startCash;
		
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal soldPetrol;
		
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal soldProduct;
		
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal stornedSum;
		
		/// <summary>
		/// Plain int. The seven-argument constructor leaves it at zero.
		/// </summary>
		private int stornedCount;
		
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal zReport;
		
		/// <summary>
		/// Readonly and never null. Duplicate numbers collapse: adding 5 twice leaves Count at 1,
		/// and the second Add returns false.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue] [NotNull]
		private readonly System.Collections.Generic.HashSet<int> fiscalSessionNumbers = new System.Collections.Generic.HashSet<int>();
		
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal payIncome;
		
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal endCash;
		
		protected PetroleumSessionReportSalesByCashRegister()
		{
		}
		
		/// <summary>
		/// Sets every scalar field. The fiscal session set is not filled here and starts empty.
		/// </summary>
		public PetroleumSessionReportSalesByCashRegister(decimal startCash, decimal soldPetrol, decimal soldProduct, decimal stornedSum, int stornedCount, decimal zReport, decimal payIncome, decimal endCash)
		{
			this.startCash = startCash;
			this.soldPetrol = soldPetrol;
			this.soldProduct = soldProduct;
			this.stornedSum = stornedSum;
			this.stornedCount = stornedCount;
			this.zReport = zReport;
			this.payIncome = payIncome;
			this.endCash = endCash;
		}
		
		/// <summary>
		/// Identical to the constructor above except that it has no storno count, which stays 0.
		/// The overload is chosen by argument count: eight arguments pick the one above and seven
		/// pick this one.
		/// </summary>
		public PetroleumSessionReportSalesByCashRegister(decimal startCash, decimal soldPetrol, decimal soldProduct, decimal stornedSum, decimal zReport, decimal payIncome, decimal endCash)
		{
			this.startCash = startCash;
			this.soldPetrol = soldPetrol;
			this.soldProduct = soldProduct;
			this.stornedSum = stornedSum;
			this.zReport = zReport;
			this.payIncome = payIncome;
			this.endCash = endCash;
		}
		
		public decimal StartCash
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.startCash;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.startCash = value;
			}
		}
		
		public decimal SoldPetrol
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.soldPetrol;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.soldPetrol = value;
			}
		}
		
		public decimal SoldProduct
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.soldProduct;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.soldProduct = value;
			}
		}
		
		public decimal StornedSum
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.stornedSum;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.stornedSum = value;
			}
		}
		
		public int StornedCount
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.stornedCount;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.stornedCount = value;
			}
		}
		
		public decimal ZReport
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.zReport;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.zReport = value;
			}
		}
		
		/// <summary>
		/// Get-only; add numbers to the returned set in place.
		/// </summary>
		[NotNull]
		public System.Collections.Generic.HashSet<int> FiscalSessionNumbers
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.fiscalSessionNumbers;
			}
		}
		
		public decimal PayIncome
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.payIncome;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.payIncome = value;
			}
		}
		
		public decimal EndCash
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.endCash;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.endCash = value;
			}
		}
	}
	
	/// <summary>
	/// Per-vessel session figures: start and end TankValues, a calculated start amount, an average
	/// density, sales per point of sale and decimal values keyed by int.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("PetroleumSessionReportWeightInfo")]
	public class PetroleumSessionReportWeightInfo
	{
		private TankValues tankValuesStart;
		
		private TankValues tankValuesEnd;
		
		/// <summary>
		/// Non-nullable; it is zero under the protected constructor and otherwise set by both
		/// public constructors.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal startAmountCalculated;
		
		private System.Nullable<decimal> averageSessionDensity;
		
		/// <summary>
		/// Never null. Reading a point of sale that is missing through the indexer throws
		/// KeyNotFoundException, so use TryGetValue when an entry may be absent.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue] [NotNull]
		private readonly System.Collections.Generic.Dictionary<PointOfSale, decimal> soldByTerminal = new System.Collections.Generic.Dictionary<PointOfSale, decimal>();
		
		/// <summary>
		/// Keyed by int and never null; the same missing-key rule applies as for SoldByTerminal.
		/// </summary>
		[NotNull] [Brarovo.Framework.Data.HasDefaultValue]
		private readonly System.Collections.Generic.Dictionary<int, decimal> technicalFuelStrait = new System.Collections.Generic.Dictionary<int, decimal>();
		
		protected PetroleumSessionReportWeightInfo()
		{
		}
		
		/// <summary>
		/// Stores both snapshots by reference, so later changes to those TankValues objects show
		/// through this record.
		/// </summary>
		public PetroleumSessionReportWeightInfo(TankValues tankValuesStart, TankValues tankValuesEnd, decimal startAmountCalculated, System.Nullable<decimal> averageSessionDensity)
		{
			this.tankValuesStart = tankValuesStart;
			this.tankValuesEnd = tankValuesEnd;
			this.startAmountCalculated = startAmountCalculated;
			this.averageSessionDensity = averageSessionDensity;
		}
		
		/// <summary>
		/// Only the start amount is set; both snapshots and the density stay null.
		/// </summary>
		public PetroleumSessionReportWeightInfo(decimal startAmountCalculated)
		{
			this.startAmountCalculated = startAmountCalculated;
		}
		
		public TankValues TankValuesStart
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.tankValuesStart;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.tankValuesStart = value;
			}
		}
		
		public TankValues TankValuesEnd
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.tankValuesEnd;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.tankValuesEnd = value;
			}
		}
		
		public decimal StartAmountCalculated
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.startAmountCalculated;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.startAmountCalculated = value;
			}
		}
		
		public System.Nullable<decimal> AverageSessionDensity
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.averageSessionDensity;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.averageSessionDensity = value;
			}
		}
		
		[NotNull]
		public System.Collections.Generic.Dictionary<PointOfSale, decimal> SoldByTerminal
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.soldByTerminal;
			}
		}
		
		[NotNull]
		public System.Collections.Generic.Dictionary<int, decimal> TechnicalFuelStrait
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.technicalFuelStrait;
			}
		}
	}
	
	/// <summary>
	/// Configuration of one fuelling point: a name, an optional identifier, a number, an optional
	/// table identifier, and two maps linking vessel identifiers to channels and channels to sets
	/// of PetrolController.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("FuellingPoint")]
	public class FuellingPoint
	{
		/// <summary>
		/// Starts non-null, but the setter accepts null, so later reads may return null.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue]
		private string name = "";
		
		private System.Nullable<System.Guid> id;
		
		[Brarovo.Framework.Data.HasDefaultValue]
		private int number;
		
		/// <summary>
		/// Maps a vessel identifier to an int channel. Together with channelToController it allows
		/// a two-step lookup from vessel identifier to channel to controllers. Both maps are null
		/// until assigned.
		/// </summary>
		private System.Collections.Generic.Dictionary<System.Guid, int> vesselToChannel;
		
		private System.Nullable<System.Guid> tableId;
		
		/// <summary>
		/// Each channel maps to a set of controllers, so one channel can hold several; set
		/// membership follows PetrolController's equality.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.HashSet<PetrolController>> channelToController;
		
		/// <summary>
		/// Public parameterless constructor: the identifiers are null, the number is 0 and both
		/// maps are null.
		/// </summary>
		public FuellingPoint()
		{
		}
		
		/// <summary>
		/// Sets the two identifiers only; the name keeps its initializer value, the number stays 0
		/// and both maps stay null.
		/// </summary>
		public FuellingPoint(System.Nullable<System.Guid> id, System.Nullable<System.Guid> tableId)
		{
			this.id = id;
			this.tableId = tableId;
		}
		
		public System.Nullable<System.Guid> Id
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.id;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.id = value;
			}
		}
		
		public int Number
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.number;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.number = value;
			}
		}
		
		public string Name
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.name;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.name = value;
			}
		}
		
		/// <summary>
		/// A settable map returned by reference; callers must check for null before using it.
		/// </summary>
		public System.Collections.Generic.Dictionary<System.Guid, int> VesselToChannel
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.vesselToChannel;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.vesselToChannel = value;
			}
		}
		
		public System.Nullable<System.Guid> TableId
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.tableId;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.tableId = value;
			}
		}
		
		/// <summary>
		/// Like VesselToChannel, it may be null and is returned by reference, not copied.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, System.Collections.Generic.HashSet<PetrolController>> ChannelToController
		{
			[System.Diagnostics.DebuggerStepThrough] [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification="Collection property, generated automaticaly, should be settable.")]
			get
			{
				return this.channelToController;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				this.channelToController = value;
			}
		}
	}
	
	/// <summary>
	/// An enum-like class with a private constructor and exactly three static instances. It does
	/// not override Equals, so comparison is by reference; that works because Parse and VALUES hand
	/// out the same static instances.
	/// </summary>
	[Brarovo.Framework.Data.EnumClass] [Brarovo.Framework.Data.DataClass("PetrolSectionConfiguration")]
	public class PetrolSectionConfiguration
	{
		/// <summary>
		/// Static readonly fields are initialized in textual order. Each passes its own field name
		/// as the value, which Parse and ToString depend on for round-tripping.
		/// </summary>
		public static readonly PetrolSectionConfiguration FOUR_PLUS_FOUR = new PetrolSectionConfiguration("FOUR_PLUS_FOUR", 4, 4);
		
		public static readonly PetrolSectionConfiguration EIGHT_PLUS_FOUR = new PetrolSectionConfiguration("EIGHT_PLUS_FOUR", 8, 4);
		
		public static readonly PetrolSectionConfiguration TWELVE_PLUS_FOUR = new PetrolSectionConfiguration("TWELVE_PLUS_FOUR", 12, 4);
		
		/// <summary>
		/// The counts are readonly and set only by the private constructor, so each instance's
		/// counts never change after creation.
		/// </summary>
		private readonly int petrolTablesCount;
		
		private readonly int dryTablesCount;
		
		/// <summary>
		/// Private, so no instances exist beyond the three declared above.
		/// </summary>
		private PetrolSectionConfiguration(string value, int petrolTablesCount, int dryTablesCount)
		{
			this.value = value;
			this.petrolTablesCount = petrolTablesCount;
			this.dryTablesCount = dryTablesCount;
		}
		
		/// <summary>
		/// Matches the exact string, case-sensitively. Parse("EIGHT_PLUS_FOUR") returns the
		/// instance with 8 petrol and 4 dry tables, while "eight_plus_four" or any other text
		/// throws ArgumentException. A null input skips the switch and throws as well.
		/// </summary>
		public static PetrolSectionConfiguration Parse(string value)
		{
			string value2;
			if ((value2 = value) != null)
			{
				switch (value2)
				{
				case "FOUR_PLUS_FOUR":
					return PetrolSectionConfiguration.FOUR_PLUS_FOUR;
				case "EIGHT_PLUS_FOUR":
					return PetrolSectionConfiguration.EIGHT_PLUS_FOUR;
				case "TWELVE_PLUS_FOUR":
					return PetrolSectionConfiguration.TWELVE_PLUS_FOUR;
				}
			}
			throw new System.ArgumentException("Undefined enum constant:" + value);
		}
		
		/// <summary>
		/// Builds a new array on every call, in the order four, eight and twelve, so callers can
		/// change their copy without affecting anyone else. The elements are still the shared
		/// instances.
		/// </summary>
		public static PetrolSectionConfiguration[] VALUES
		{
			get
			{
				return new PetrolSectionConfiguration[]{PetrolSectionConfiguration.FOUR_PLUS_FOUR, PetrolSectionConfiguration.EIGHT_PLUS_FOUR, PetrolSectionConfiguration.TWELVE_PLUS_FOUR};
			}
		}
		
		/// <summary>
		/// The name string used by Parse, _Value and ToString.
		/// </summary>
		private readonly string value;
		
		public string _Value
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.value;
			}
		}
		
		/// <summary>
		/// Returns the same string as _Value, so Parse(x.ToString()) returns the same instance as
		/// x.
		/// </summary>
		public override string ToString()
		{
			return this.value;
		}
		
		/// <summary>
		/// The petrol table count for this layout: 4, 8 or 12 for the three instances. The dry
		/// table count below is 4 for all three.
		/// </summary>
		public int PetrolTablesCount
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.petrolTablesCount;
			}
		}
		
		public int DryTablesCount
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.dryTablesCount;
			}
		}
	}
}

#pragma warning restore 1591
