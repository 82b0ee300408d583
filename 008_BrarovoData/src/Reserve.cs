/*
 * Holds one table reservation as a persisted data class: its date, guest count and duration,
 * reminder flag, who created and last changed it, status and cancel cause, guest arrival and
 * departure times, banquet tables and sale items, and customer contact, order and payment data.
 * Each property reads or writes only its own private field, so setting one value never changes
 * another. Two public constructors fill either most scalar fields or just the date, audit info and
 * group, and any field they skip keeps its declared initializer or its type's zero value. Created,
 * Modified and Group refuse null in their setters, and the two sets are fixed instances edited in
 * place.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Резервирование
  /// </summary>
  [DataClass( "Reserve" )]
  public class Reserve : SimpleDepartmentableEntity, WithAnonymized
  {
    /// <summary>
    /// Neither constructor sets this flag, so a new reserve starts with it false until the
    /// Anonymized setter changes it.
    /// </summary>
    [HasDefaultValue]
    private bool anonymized;
    /// <summary>
    /// Not taken by either constructor; stays null until the Department setter assigns it.
    /// </summary>
    private DepartmentEntity department;
    private DateTime date;
    /// <summary>
    /// Not taken by either constructor; null until OrderId is set.
    /// </summary>
    private Guid? orderId;
    /// <summary>
    /// The full constructor sets guests and durationMinutes; the short one leaves both at 0.
    /// </summary>
    private Int32 guests;
    private Int32 durationMinutes;
    private String comment;
    private DiscountCardType cardType;
    private Boolean shouldRemind;
    /// <summary>
    /// NotNullField: the Created setter throws ArgumentNullException on null and leaves the
    /// previous value in place.
    /// </summary>
    [NotNullField]
    private OperationInfo created;
    /// <summary>
    /// Guarded the same way by the Modified setter.
    /// </summary>
    [NotNullField]
    private OperationInfo modified;
    /// <summary>
    /// Arrival and departure times are nullable and stay null until the full constructor or their
    /// setters give them a value.
    /// </summary>
    private DateTime? guestComing;
    private DateTime? guestGoOut;
    /// <summary>
    /// ReserveStatus is a class with NEW, EATING and CLOSED instances, so the short constructor
    /// leaves this null.
    /// </summary>
    private ReserveStatus status;
    private String cardNumber;
    /// <summary>
    /// Starts as an empty string rather than null; neither constructor sets it.
    /// </summary>
    [HasDefaultValue]
    private String activityType = "";
    /// <summary>
    /// Starts at 0 and changes only through the SyncRevision setter; nothing in this class
    /// increments it.
    /// </summary>
    [HasDefaultValue]
    private int syncRevision = 0;
    [HasDefaultValue]
    private bool isBanquet = false;
    /// <summary>
    /// Readonly and created with the object: ReservedTables hands out this same set, so callers add
    /// or remove tables in place but cannot replace it. Adding a table that the set already holds,
    /// by the table's equality, leaves the set unchanged.
    /// </summary>
    [NotNullField, HasDefaultValue]
    private readonly HashSet<Table> reservedTables = new HashSet<Table>();
    /// <summary>
    /// Same pattern as reservedTables: one fixed set that BanquetSaleItems returns for in-place
    /// edits.
    /// </summary>
    [NotNullField, HasDefaultValue]
    private readonly HashSet<BanquetSaleItem> banquetSaleItems = new HashSet<BanquetSaleItem>();
    /// <summary>
    /// Phone and email start as empty strings; their setters accept any value, null included.
    /// </summary>
    [HasDefaultValue]
    private string customerPhoneNumber = "";
    [HasDefaultValue]
    private string customerEmail = "";
    /// <summary>
    /// Null unless the full constructor or the CancelCause setter supplies one.
    /// </summary>
    private ReserveCancelCause cancelCause;
    /// <summary>
    /// NotNullField; the Group setter throws ArgumentNullException on null.
    /// </summary>
    [NotNullField]
    private Group group;
    /// <summary>
    /// No constructor takes a customer; null until the Customer setter assigns one.
    /// </summary>
    private Customer customer;
    [HasDefaultValue]
    private string orderNumber = "";
    /// <summary>
    /// Nullable, so an unset sum stays null and is kept apart from a paid sum of 0.
    /// </summary>
    private decimal? payedSum;
    /// <summary>
    /// Starts at 0; changes only through the Number setter.
    /// </summary>
    [HasDefaultValue]
    private int number;
    /// <summary>
    /// Null until ExternalId is set; no constructor takes it.
    /// </summary>
    private Guid? externalId;

    // Для внутреннего использования
    protected Reserve() {}

    /// <summary>
    /// Данный конструктор предназначен для внутреннего использования.
    /// </summary>
    public Reserve(
      Guid id,
      DateTime date,
      Int32 guests,
      Int32 durationMinutes,
      String comment,
      DiscountCardType cardType,
      Boolean shouldRemind,
      OperationInfo created,
      OperationInfo modified,
      DateTime? guestComing,
      DateTime? guestGoOut,
      ReserveStatus status,
      String cardNumber,
      ReserveCancelCause cancelCause,
      Group group): base(id)
    {

      // Assigns fourteen fields from the arguments. Department, orderId, customer, payedSum,
      // externalId and the fields with initializers keep their initial values.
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
    /// Данный конструктор предназначен для использования программистом.
    /// </summary>
    public Reserve(
      Guid id,
      DateTime date,
      OperationInfo created,
      OperationInfo modified,
      Group group)
      : base(id)
    {
      // Sets only these four fields. Guests and durationMinutes stay 0 and shouldRemind stays
      // false. Comment, cardNumber, status and both guest times stay null.
      this.date = date;
      this.created = created;
      this.modified = modified;
      this.group = group;
    }

    /// <summary>
    /// Отображает, была ли обезличена резервация
    /// </summary>
    public bool Anonymized
    {
        get { return this.anonymized; }
        set { this.anonymized = value; }
    }

    /// <summary>
    /// Подразделение
    /// </summary>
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

    /// <summary>
    /// Дата резервирования
    /// </summary>
    public DateTime Date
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

    /// <summary>
    /// Номер заказа
    /// </summary>
    public Guid? OrderId
    {
        get
        {
            return this.orderId;
        }
        set
        {
            this.orderId = value;
        }
    }

    /// <summary>
    /// Кол-во гостей
    /// </summary>
    public Int32 Guests
    {
        get
        {
            return this.guests;
        }
        set
        {
            this.guests = value;
        }
    }

    /// <summary>
    /// Длительность
    /// </summary>
    public Int32 DurationMinutes
    {
        get
        {
            return this.durationMinutes;
        }
        set
        {
            this.durationMinutes = value;
        }
    }

    /// <summary>
    /// Коммент
    /// </summary>
    public String Comment
    {
        get
        {
            return this.comment;
        }
        set
        {
            this.comment = value;
        }
    }

    /// <summary>
    /// Тип карты
    /// </summary>
    public DiscountCardType CardType
    {
        get
        {
            return this.cardType;
        }
        set
        {
            this.cardType = value;
        }
    }

    /// <summary>
    /// Напомнить о резервации
    /// </summary>
    public Boolean ShouldRemind
    {
        get
        {
            return this.shouldRemind;
        }
        set
        {
            this.shouldRemind = value;
        }
    }

    /// <summary>
    /// Информация о том, кто и когда создал резервацию
    /// </summary>
    public OperationInfo Created
    {
        get
        {
            return this.created;
        }
        set
        {
            // Throwing before the assignment keeps the NotNullField rule on created and leaves the
            // old value intact.
            if (value == null)
            {
                throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
            }
            this.created = value;
        }
    }

    /// <summary>
    /// Информация о том, кто и когда изменил резервацию
    /// </summary>
    public OperationInfo Modified
    {
        get
        {
            return this.modified;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
            }
            this.modified = value;
        }
    }

    /// <summary>
    /// Время прихода гостя
    /// </summary>
    public DateTime? GuestComing
    {
        get
        {
            return this.guestComing;
        }
        set
        {
            this.guestComing = value;
        }
    }

    /// <summary>
    /// Время ухода гостя
    /// </summary>
    public DateTime? GuestGoOut
    {
        get
        {
            return this.guestGoOut;
        }
        set
        {
            this.guestGoOut = value;
        }
    }

    /// <summary>
    /// Статус
    /// </summary>
    public ReserveStatus Status
    {
        get
        {
            return this.status;
        }
        set
        {
            this.status = value;
        }
    }

    /// <summary>
    /// Номер карты
    /// </summary>
    public String CardNumber
    {
        get
        {
            return this.cardNumber;
        }
        set
        {
            this.cardNumber = value;
        }
    }

    /// <summary>
    /// Тип мероприятия
    /// </summary>
    public String ActivityType
    {
        get
        {
            return this.activityType;
        }
        set
        {
            this.activityType = value;
        }
    }

    /// <summary>
    /// Ревизия по синхронизации
    /// </summary>
    public int SyncRevision
    {
        get { return syncRevision; }
        set { syncRevision = value; }
    }

    /// <summary>
    /// Банкет ли
    /// </summary>
    public bool IsBanquet
    {
        get { return isBanquet; }
        set { isBanquet = value; }
    }

    /// <summary>
    /// Список столиков(используется для банкетов)
    /// </summary>
    public HashSet<Table> ReservedTables
    {
        get
        {
            // Returns the live set, not a copy, so changes made through it stay on this reserve.
            return reservedTables;
        }
    }

    public HashSet<BanquetSaleItem> BanquetSaleItems
    {
      get
      {
        // Also the live set, as with ReservedTables.
        return banquetSaleItems;
      }
    }

    /// <summary>
    /// Причина отмены резервации
    /// </summary>
    public ReserveCancelCause CancelCause
    {
      get
      {
        return cancelCause;
      }
      set
      {
        cancelCause = value;
      }
    }

    /// <summary>
    /// Группа
    /// </summary>
    public Group Group
    {
        get
        {
            return this.group;
        }
        set
        {
            // Same null guard as Created, applied to group.
            if (value == null)
                throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
            this.group = value;
        }
    }

    /// <summary>
    /// Телефон клиента
    /// </summary>
    public String CustomerPhoneNumber
    {
      get
      {
        return customerPhoneNumber;
      }
      set
      {
        customerPhoneNumber = value;
      }
    }

    /// <summary>
    /// Email клиента
    /// </summary>
    public string CustomerEmail
    {
      get { return customerEmail; }
      set { customerEmail = value; }
    }

    /// <summary>
    /// Клиент
    /// </summary>
    public Customer Customer
    {
        get { return customer; }
        set  {    customer   = value; }
    }

    /// <summary>
    /// Номер заказа
    /// </summary>
    public string OrderNumber
    {
      get
      {
        return orderNumber;
      }
      set
      {
        orderNumber = value;
      }
    }


    /// <summary>
    /// Оплаченная сумма в резервации
    /// </summary>
    public decimal? PayedSum
    {
      get
      {
        return payedSum;
      }
      set
      {
        payedSum = value;
      }
    }

    /// <summary>
    /// Порядковый номер резервации
    /// </summary>
    public int Number
    {
      get
      {
        return number;
      }
      set
      {
        number = value;
      }
    }

    /// <summary>
    /// Внешний идентификор
    /// </summary>
    public Guid? ExternalId
    {
      get
      {
        return externalId;
      }
      set
      {
        externalId = value;
      }
    }
  }
}
