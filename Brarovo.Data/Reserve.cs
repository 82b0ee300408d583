/*
 * Reservation entity within a department. It records the date, guest counts and timing, status,
 * discount card details, banquet data, customer contact fields and sync data. Creation,
 * modification and terminal-group references are required: their setters throw on null. Reserved
 * tables and banquet sale items are fixed sets that are changed in place. The full constructor
 * sets the core booking data, and the short one sets only id, date, audit info and group; other
 * fields keep their defaults until assigned through properties.
 */
using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Security.Permissions;
using CredentialManagement;
using NodaTime;
using Brarovo.Common.Data;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Cloneable;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.Connections;
using Brarovo.Framework.Common.Properties;
using Brarovo.Framework.Common.RemotingProcessing;
using Brarovo.Framework.Common.Reports;
using Brarovo.Framework.Common.Resources;
using Brarovo.Framework.Common.Settings;
using Brarovo.Framework.Data;
using Brarovo.Framework.Helpers;
using Brarovo.Framework.Resources;
using Brarovo.Framework.Security;
using Enumerable = System.Linq.Enumerable;

namespace Brarovo.Data {
  [DataClass("Reserve")]
  public class Reserve : SimpleDepartmentableEntity, WithAnonymized {

    /// <summary>
    /// Part of the WithAnonymized contract. It starts false.
    /// </summary>
    [HasDefaultValue]
    private bool anonymized;
    
    private DepartmentEntity department;
    
    /// <summary>
    /// Non-nullable, so a reservation always has some date value, even if it is only the default.
    /// </summary>
    private DateTime date;
    
    private Guid? orderId;
    
    private int guests;
    
    private int durationMinutes;
    
    private string comment;
    
    private DiscountCardType cardType;
    
    private bool shouldRemind;
    
    /// <summary>
    /// Required audit info. The setter rejects null, but both constructors store their argument
    /// without a check.
    /// </summary>
    [NotNullField]
    private OperationInfo created;
    
    [NotNullField]
    private OperationInfo modified;
    
    private DateTime? guestComing;
    
    private DateTime? guestGoOut;
    
    private ReserveStatus status;
    
    private string cardNumber;
    
    /// <summary>
    /// Defaults to an empty string rather than null, so readers can use it without a null test
    /// unless null is set explicitly.
    /// </summary>
    [HasDefaultValue]
    private string activityType = "";
    
    /// <summary>
    /// Readonly and created empty, with no setter. The set itself is never replaced and is changed
    /// through ReservedTables, which returns this same instance.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly HashSet<Table> reservedTables = new HashSet<Table>();
    
    [HasDefaultValue]
    private int syncRevision;
    
    [HasDefaultValue]
    private bool isBanquet;
    
    /// <summary>
    /// Same pattern as reservedTables: always present, possibly empty, and changed in place.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly HashSet<BanquetSaleItem> banquetSaleItems = new HashSet<BanquetSaleItem>();
    
    /// <summary>
    /// Nullable reference. It is set only by the full constructor or the setter.
    /// </summary>
    private ReserveCancelCause cancelCause;
    
    [NotNullField]
    private Group group;
    
    /// <summary>
    /// The contact fields and orderNumber start as empty strings. Customer, by contrast, starts
    /// null.
    /// </summary>
    [HasDefaultValue]
    private string customerPhoneNumber = "";
    
    [HasDefaultValue]
    private string customerEmail = "";
    
    private Customer customer;
    
    [HasDefaultValue]
    private string orderNumber = "";
    
    /// <summary>
    /// Nullable, so "not paid" (null) and a payment of zero remain distinguishable.
    /// </summary>
    private decimal? payedSum;
    
    /// <summary>
    /// Starts at 0. Nothing here assigns or increments it automatically.
    /// </summary>
    [HasDefaultValue]
    private int number;
    
    private Guid? externalId;
    
    /// <summary>
    /// Leaves the required fields null and the sets empty. It is callable only from this class or
    /// subclasses.
    /// </summary>
    protected Reserve() {
    }
    
    /// <summary>
    /// Creates a <see cref="Reserve"/> object.
    /// </summary>
    /// <param name="id">Unique ID of the created entity</param>
    /// <param name="date">Reservation date and time</param>
    /// <param name="guests">Number of guests</param>
    /// <param name="durationMinutes">Duration of the reservation in minutes.</param>
    /// <param name="comment">Reservation comment</param>
    /// <param name="cardType">Discount card type</param>
    /// <param name="shouldRemind">Whether to remind about the reservation</param>
    /// <param name="created">Creation time / operation author</param>
    /// <param name="modified">On time/author of the last operation to edit</param>
    /// <param name="guestComing">Time of the arrival of the guest</param>
    /// <param name="guestGoOut">Time of the departure of the guest</param>
    /// <param name="status">Status</param>
    /// <param name="cardNumber">Discount card number</param>
    /// <param name="cancelCause">Cancellation cause</param>
    /// <param name="group">Terminal group</param>
    public Reserve(Guid id, DateTime date, int guests, int durationMinutes, string comment, DiscountCardType cardType, bool shouldRemind, OperationInfo created, OperationInfo modified, DateTime? guestComing, DateTime? guestGoOut, ReserveStatus status, string cardNumber, ReserveCancelCause cancelCause, Group group): base(id) {
      // Assigns fields directly after base(id), so NotNull setter checks do not apply here.
      // Department, customer fields, banquet data and external id are not set by this constructor.
      this.date = date;
      this.guests = guests;
      this.durationMinutes = durationMinutes;
      this.comment = comment;
      this.cardType = cardType;
      this.shouldRemind = shouldRemind;
      this.created = created;
      this.modified = modified;
      this.guestComing = guestComing;
      this.guestGoOut = guestGoOut;
      this.status = status;
      this.cardNumber = cardNumber;
      this.cancelCause = cancelCause;
      this.group = group;
    }
    
    /// <summary>
    /// Creates a <see cref="Reserve"/> object.
    /// </summary>
    /// <param name="id">Unique ID of the created entity</param>
    /// <param name="date">Reservation date and time</param>
    /// <param name="created">Creation time / operation author</param>
    /// <param name="modified">On time/author of the last operation to edit</param>
    /// <param name="group">Terminal group</param>
    public Reserve(Guid id, DateTime date, OperationInfo created, OperationInfo modified, Group group): base(id) {
      // With this short form, guests and durationMinutes stay 0, shouldRemind stays false, and
      // status, cardType and cancelCause stay null.
      this.date = date;
      this.created = created;
      this.modified = modified;
      this.group = group;
    }
    
    public bool Anonymized {
      get { return this.anonymized; }
      set { this.anonymized = value; }
    }
    
    public DepartmentEntity Department {
      get { return this.department; }
      set { this.department = value; }
    }
    
    public DateTime Date {
      get { return this.date; }
      set { this.date = value; }
    }
    
    public Guid? OrderId {
      get { return this.orderId; }
      set { this.orderId = value; }
    }
    
    public int Guests {
      get { return this.guests; }
      set { this.guests = value; }
    }
    
    public int DurationMinutes {
      get { return this.durationMinutes; }
      set { this.durationMinutes = value; }
    }
    
    public string Comment {
      get { return this.comment; }
      set { this.comment = value; }
    }
    
    public DiscountCardType CardType {
      get { return this.cardType; }
      set { this.cardType = value; }
    }
    
    public bool ShouldRemind {
      get { return this.shouldRemind; }
      set { this.shouldRemind = value; }
    }
    
    public OperationInfo Created {
      get { return this.created; }
      set { 
        // Throws before assignment, so a rejected null leaves the previous OperationInfo in place.
        if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
        this.created = value; 
      }
    }
    
    public OperationInfo Modified {
      get { return this.modified; }
      set { 
        if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
        this.modified = value; 
      }
    }
    
    public DateTime? GuestComing {
      get { return this.guestComing; }
      set { this.guestComing = value; }
    }
    
    public DateTime? GuestGoOut {
      get { return this.guestGoOut; }
      set { this.guestGoOut = value; }
    }
    
    public ReserveStatus Status {
      get { return this.status; }
      set { this.status = value; }
    }
    
    public string CardNumber {
      get { return this.cardNumber; }
      set { this.cardNumber = value; }
    }
    
    public string ActivityType {
      get { return this.activityType; }
      set { this.activityType = value; }
    }
    
    public int SyncRevision {
      get { return this.syncRevision; }
      set { this.syncRevision = value; }
    }
    
    public bool IsBanquet {
      get { return this.isBanquet; }
      set { this.isBanquet = value; }
    }
    
    /// <summary>
    /// Getter only. Callers add or remove tables on the returned set, which is the entity's own
    /// instance.
    /// </summary>
    public HashSet<Table> ReservedTables {
      get { return this.reservedTables; }
    }
    
    public HashSet<BanquetSaleItem> BanquetSaleItems {
      get { return this.banquetSaleItems; }
    }
    
    public ReserveCancelCause CancelCause {
      get { return this.cancelCause; }
      set { this.cancelCause = value; }
    }
    
    public Group Group {
      get { return this.group; }
      set { 
        // Group is required. Null is rejected here and the old group remains.
        if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
        this.group = value; 
      }
    }
    
    public string CustomerPhoneNumber {
      get { return this.customerPhoneNumber; }
      set { this.customerPhoneNumber = value; }
    }
    
    public string CustomerEmail {
      get { return this.customerEmail; }
      set { this.customerEmail = value; }
    }
    
    public Customer Customer {
      get { return this.customer; }
      set { this.customer = value; }
    }
    
    public string OrderNumber {
      get { return this.orderNumber; }
      set { this.orderNumber = value; }
    }
    
    public decimal? PayedSum {
      get { return this.payedSum; }
      set { this.payedSum = value; }
    }
    
    public int Number {
      get { return this.number; }
      set { this.number = value; }
    }
    
    public Guid? ExternalId {
      get { return this.externalId; }
      set { this.externalId = value; }
    }
  }
}
