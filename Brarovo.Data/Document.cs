/*
 * Defines data carriers for documents: a base list-record row with identity, dates, users and
 * flags; two list-record subclasses that add either an applied date range or accounting details;
 * an abstract document entity on CachedEntity; and a generic switchable wrapper around a cached
 * entity. The types hold state only, with no logic beyond the constructors copying arguments into
 * fields. The one rule enforced in code is that an AbstractDocument's number can never be set to
 * null through its property. Each class is tagged with DataClass under its own type name.
 */
namespace Brarovo.Data {
  using System;
  using System.Collections.Generic;
  using Brarovo.Framework.Data;

  /// <summary>
  /// List-record row for documents that take effect over a period. It adds an optional start and
  /// end of that period to the common row fields.
  /// </summary>
  [DataClass("AbstractChangeDocumentListRecord")]
  public class AbstractChangeDocumentListRecord : AbstractDocumentListRecord {
    /// <summary>
    /// Both bounds are nullable, so either end of the period may be left open. The code does not
    /// check that the start comes before the end.
    /// </summary>
    DateTime? dateAppliedFrom;
    DateTime? dateAppliedTo;

    /// <summary>
    /// Leaves both applied dates null and every inherited field at its default.
    /// </summary>
    protected AbstractChangeDocumentListRecord() { }

    /// <summary>
    /// The first twelve arguments go unchanged to the base row constructor, and the last two fill
    /// the applied range.
    /// </summary>
    public AbstractChangeDocumentListRecord(Guid? documentID, DateTime? date, string number, DocumentType type, bool processed, bool deleted, DateTime? dateCreated, DateTime? dateModified, User userCreated, User userModified, string comment, string documentSummary, DateTime? dateAppliedFrom, DateTime? dateAppliedTo)
      : base(documentID, date, number, type, processed, deleted, dateCreated, dateModified, userCreated, userModified, comment, documentSummary) {
      this.dateAppliedFrom = dateAppliedFrom;
      this.dateAppliedTo = dateAppliedTo;
    }

    public DateTime? DateAppliedFrom {
      get { return dateAppliedFrom; }
      set { dateAppliedFrom = value; }
    }

    public DateTime? DateAppliedTo {
      get { return dateAppliedTo; }
      set { dateAppliedTo = value; }
    }
  }

  /// <summary>
  /// Abstract document entity built on CachedEntity, with an id passed to the base. It holds the
  /// incoming date, number, status, comment, conception, audit info and an optional user-saving
  /// flag.
  /// </summary>
  [DataClass("AbstractDocument")]
  public abstract class AbstractDocument : CachedEntity {
    DateTime dateIncoming;
    OperationInfo modifiedInfo;
    OperationInfo createdInfo;
    DocumentStatus status;
    string comment;
    Conception conception;
    /// <summary>
    /// This flag is tri-state, so null is kept apart from an explicit false.
    /// </summary>
    bool? disableUserSaving;
    /// <summary>
    /// The empty-string initializer gives the number a non-null value even when the parameterless
    /// constructor is used.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    string documentNumber = "";

    protected AbstractDocument() { }

    protected AbstractDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status)
      : base(id) {
      this.dateIncoming = dateIncoming;
      this.documentNumber = documentNumber;
      this.status = status;
    }

    /// <summary>
    /// This overload does not take a status, so status stays at its type's default value.
    /// </summary>
    protected AbstractDocument(Guid id, DateTime dateIncoming, string documentNumber)
      : base(id) {
      this.dateIncoming = dateIncoming;
      this.documentNumber = documentNumber;
    }

    public DateTime DateIncoming {
      get { return dateIncoming; }
      set { dateIncoming = value; }
    }

    /// <summary>
    /// The setter throws ArgumentNullException on null, so the property keeps the number non-null,
    /// in line with its NotNullField marking. An empty string is still accepted.
    /// </summary>
    public string DocumentNumber {
      get { return documentNumber; }
      set {
        if (value == null)
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        documentNumber = value;
      }
    }

    public OperationInfo ModifiedInfo {
      get { return modifiedInfo; }
      set { modifiedInfo = value; }
    }

    public OperationInfo CreatedInfo {
      get { return createdInfo; }
      set { createdInfo = value; }
    }

    public DocumentStatus Status {
      get { return status; }
      set { status = value; }
    }

    public string Comment {
      get { return comment; }
      set { comment = value; }
    }

    public Conception Conception {
      get { return conception; }
      set { conception = value; }
    }

    public bool? DisableUserSaving {
      get { return disableUserSaving; }
      set { disableUserSaving = value; }
    }
  }

  /// <summary>
  /// Flat row describing one document in a list. Every field is freely settable, and no field is
  /// checked.
  /// </summary>
  [DataClass("AbstractDocumentListRecord")]
  public class AbstractDocumentListRecord {
    Guid? documentID;
    DateTime? date;
    string number;
    DocumentType type;
    bool processed;
    bool deleted;
    DateTime? dateCreated;
    DateTime? dateModified;
    User userCreated;
    User userModified;
    string comment;
    /// <summary>
    /// Conception is not among the constructor arguments, so it stays null until the property is
    /// set.
    /// </summary>
    Conception conception;
    string documentSummary;

    /// <summary>
    /// Public parameterless constructor: every reference and nullable field starts null, and both
    /// flags start false.
    /// </summary>
    public AbstractDocumentListRecord() { }

    public AbstractDocumentListRecord(Guid? documentID, DateTime? date, string number, DocumentType type, bool processed, bool deleted, DateTime? dateCreated, DateTime? dateModified, User userCreated, User userModified, string comment, string documentSummary) {
      this.documentID = documentID;
      this.date = date;
      this.number = number;
      this.type = type;
      this.processed = processed;
      this.deleted = deleted;
      this.dateCreated = dateCreated;
      this.dateModified = dateModified;
      this.userCreated = userCreated;
      this.userModified = userModified;
      this.comment = comment;
      this.documentSummary = documentSummary;
    }

    public Guid? DocumentID {
      get { return this.documentID; }
      set { this.documentID = value; }
    }

    public DateTime? Date {
      get { return this.date; }
      set { this.date = value; }
    }

    public string Number {
      get { return this.number; }
      set { this.number = value; }
    }

    public DocumentType Type {
      get { return this.type; }
      set { this.type = value; }
    }

    public bool Processed {
      get { return this.processed; }
      set { this.processed = value; }
    }

    public bool Deleted {
      get { return this.deleted; }
      set { this.deleted = value; }
    }

    public DateTime? DateCreated {
      get { return this.dateCreated; }
      set { this.dateCreated = value; }
    }

    public DateTime? DateModified {
      get { return this.dateModified; }
      set { this.dateModified = value; }
    }

    public User UserCreated {
      get { return this.userCreated; }
      set { this.userCreated = value; }
    }

    public User UserModified {
      get { return this.userModified; }
      set { this.userModified = value; }
    }

    public string Comment {
      get { return this.comment; }
      set { this.comment = value; }
    }

    public Conception Conception {
      get { return this.conception; }
      set { this.conception = value; }
    }

    public string DocumentSummary {
      get { return this.documentSummary; }
      set { this.documentSummary = value; }
    }
  }

  /// <summary>
  /// Document list row extended with accounting details: counterparty, source and target stores,
  /// dates, amounts and the stores assigned to the document.
  /// </summary>
  [DataClass("AccountingDocumentListRecord")]
  public class AccountingDocumentListRecord : AbstractDocumentListRecord {
    User counteragent;
    Store storeFrom;
    Store storeTo;
    /// <summary>
    /// The constructor does not set paymentDate or dueDate, so both stay null unless their
    /// properties are assigned.
    /// </summary>
    DateTime? paymentDate;
    DateTime? dueDate;
    decimal? amount;
    decimal? sumWithoutNds;
    decimal? sum;
    /// <summary>
    /// The list is readonly and created empty, so it is never null. The property has no setter;
    /// callers change its contents in place instead.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    readonly List<Store> assignedStores = new List<Store>();

    protected AccountingDocumentListRecord() { }

    /// <summary>
    /// The first twelve arguments go to the base row constructor. The remaining six fill the
    /// counterparty, stores and the three amounts.
    /// </summary>
    public AccountingDocumentListRecord(Guid? documentID, DateTime? date, string number, DocumentType type, bool processed, bool deleted, DateTime? dateCreated, DateTime? dateModified, User userCreated, User userModified, string comment, string documentSummary, User counteragent, Store storeFrom, Store storeTo, decimal? amount, decimal? sumWithoutNds, decimal? sum)
      : base(documentID, date, number, type, processed, deleted, dateCreated, dateModified, userCreated, userModified, comment, documentSummary) {
      this.counteragent = counteragent;
      this.storeFrom = storeFrom;
      this.storeTo = storeTo;
      this.amount = amount;
      this.sumWithoutNds = sumWithoutNds;
      this.sum = sum;
    }

    public User Counteragent {
      get { return this.counteragent; }
      set { this.counteragent = value; }
    }

    public Store StoreFrom {
      get { return this.storeFrom; }
      set { this.storeFrom = value; }
    }

    public Store StoreTo {
      get { return this.storeTo; }
      set { this.storeTo = value; }
    }

    public DateTime? PaymentDate {
      get { return this.paymentDate; }
      set { this.paymentDate = value; }
    }

    public DateTime? DueDate {
      get { return this.dueDate; }
      set { this.dueDate = value; }
    }

    public decimal? Amount {
      get { return this.amount; }
      set { this.amount = value; }
    }

    public decimal? SumWithoutNds {
      get { return this.sumWithoutNds; }
      set { this.sumWithoutNds = value; }
    }

    public decimal? Sum {
      get { return this.sum; }
      set { this.sum = value; }
    }

    /// <summary>
    /// Returns the same list instance every time, so items added through it are stored in this
    /// record.
    /// </summary>
    public List<Store> AssignedStores {
      get { return this.assignedStores; }
    }
  }

  /// <summary>
  /// Pairs an enabled flag, held by the Switchable base, with a value restricted to CachedEntity
  /// types.
  /// </summary>
  [DataClass("CachedSwitchable")]
  public class CachedSwitchable<T> : Switchable<T> where T : CachedEntity {
    [ForceTypeAttributeInXml]
    T value;

    protected CachedSwitchable() { }

    /// <summary>
    /// The enabled flag goes to the base constructor, and only the value is stored here.
    /// </summary>
    public CachedSwitchable(bool enabled, T value)
      : base(enabled) {
      this.value = value;
    }

    public T Value {
      get { return value; }
      set { this.value = value; }
    }
  }
}
