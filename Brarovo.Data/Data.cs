/*
 * Plain data-transfer classes that hold customer, discount, order and survey values in private
 * fields and expose them through get/set properties. Each class is tagged with DataClass, whose
 * argument is that class's own name. DeliveryOrderDto is the aggregate: it holds references to
 * most of the other classes here, either as single values or inside lists it creates itself. The
 * classes share no state and need no call order. The only logic is in setters of fields marked
 * NotNullField, which throw ArgumentNullException on null and leave the stored value unchanged.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
  /// <summary>
  /// Pairs a Guid with a name that property assignment cannot set to null. DeliveryOrderDto keeps
  /// one in its Conception property.
  /// </summary>
  [DataClass("ConceptionDto")]
  public class ConceptionDto
  {
    /// <summary>
    /// Only this class or a subclass can call this constructor, so outside code must supply an id
    /// and name. The instance starts with Guid.Empty and the "" name from the field initializer.
    /// </summary>
    protected ConceptionDto()
    {
    }

    /// <summary>
    /// Writes both fields directly rather than through the properties.
    /// </summary>
    public ConceptionDto(Guid id, String name)
    {
      this.id = id;
      this.name = name;
    }

    public Guid Id
    {
      get { return id; }
      set
      {
        id = value;
      }
    }
    
    private Guid id;
    /// <summary>
    /// The "" initializer means an instance built by the protected constructor reads Name as ""
    /// rather than null.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private String name = "";

    public String Name
    {
      get { return name; }
      set
      {
        // A null assignment throws before the field is touched, so the previous name survives. For
        // example, with Name "A", setting null throws and Name still returns "A".
        if (value == null)
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        name = value;
      }
    }
  }

  /// <summary>
  /// Holds a flag and a reason text with no validation on either, so the pair can disagree, such as
  /// false with a non-empty reason.
  /// </summary>
  [DataClass("BlackListInfoDto")]
  public class BlackListInfoDto
  {
    /// <summary>
    /// Restricted to this class and subclasses; the result reads InBlackList false and
    /// BlackListReason null.
    /// </summary>
    protected BlackListInfoDto()
    {
    }

    public BlackListInfoDto(Boolean inBlackList, String blackListReason)
    {
      this.inBlackList = inBlackList;
      this.blackListReason = blackListReason;
    }

    public Boolean InBlackList
    {
      get { return inBlackList; }
      set
      {
        inBlackList = value;
      }
    }
    
    private Boolean inBlackList;
    /// <summary>
    /// Unlike the name strings in this document, this field has no guard or initializer. new
    /// BlackListInfoDto(true, null) is accepted and BlackListReason returns null.
    /// </summary>
    private String blackListReason;

    public String BlackListReason
    {
      get { return blackListReason; }
      set
      {
        blackListReason = value;
      }
    }
  }

  /// <summary>
  /// An email address with an optional comment and a main-address flag. Only Email rejects null
  /// through its setter.
  /// </summary>
  [DataClass("CustomerEmailDto")]
  public class CustomerEmailDto
  {
    /// <summary>
    /// Any C# call to this constructor compiles with an Obsolete warning but still runs. It leaves
    /// email "", comment null and isMain false.
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public CustomerEmailDto()
    {
    }

    public CustomerEmailDto(String email, String comment, Boolean isMain)
    {
      this.email = email;
      this.comment = comment;
      this.isMain = isMain;
    }

    /// <summary>
    /// Sets only the address. new CustomerEmailDto("a@b") reads Comment null and IsMain false.
    /// </summary>
    public CustomerEmailDto(String email)
    {
      this.email = email;
    }

    /// <summary>
    /// Starts as "", so Email is "" after the parameterless constructor.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private String email = "";
    private String comment;
    private Boolean isMain;

    public String Email
    {
      get { return email; }
      set
      {
        // Throws ArgumentNullException for null and keeps the current address; an empty string is
        // accepted.
        if (value == null)
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        email = value;
      }
    }

    public String Comment
    {
      get { return comment; }
      set
      {
        comment = value;
      }
    }

    /// <summary>
    /// Stored as given. Nothing in this class compares the flag across several CustomerEmailDto
    /// instances.
    /// </summary>
    public Boolean IsMain
    {
      get { return isMain; }
      set
      {
        isMain = value;
      }
    }
  }

  /// <summary>
  /// Wraps one optional Guid. The parameterless constructor is public and carries no Obsolete mark,
  /// and it leaves the value null.
  /// </summary>
  [DataClass("CustomerBraratroNetInfoDto")]
  public class CustomerBraratroNetInfoDto
  {
    public CustomerBraratroNetInfoDto()
    {
    }
    
    public CustomerBraratroNetInfoDto(System.Nullable<Guid> braratroNetId)
    {
      this.braratroNetId = braratroNetId;
    }

    /// <summary>
    /// Null means no id is set; HasValue is false until a Guid is assigned.
    /// </summary>
    private System.Nullable<Guid> braratroNetId;

    public System.Nullable<Guid> BraratroNetId
    {
      get { return braratroNetId; }
      set
      {
        braratroNetId = value;
      }
    }
  }

  /// <summary>
  /// Same shape as CustomerEmailDto: a phone number that its setter keeps non-null, plus an
  /// optional comment and a main flag.
  /// </summary>
  [DataClass("CustomerPhoneDto")]
  public class CustomerPhoneDto
  {
    /// <summary>
    /// Compiles with an Obsolete warning when called from C#. The instance reads PhoneNumber "",
    /// Comment null and IsMain false.
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public CustomerPhoneDto()
    {
    }

    public CustomerPhoneDto(String phoneNumber, String comment, Boolean isMain)
    {
      this.phoneNumber = phoneNumber;
      this.comment = comment;
      this.isMain = isMain;
    }

    /// <summary>
    /// Sets only the number, so Comment stays null and IsMain false.
    /// </summary>
    public CustomerPhoneDto(String phoneNumber)
    {
      this.phoneNumber = phoneNumber;
    }

    /// <summary>
    /// The "" initializer gives a non-null starting value to instances built without a number.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private String phoneNumber = "";
    private String comment;
    private Boolean isMain;

    public String PhoneNumber
    {
      get { return phoneNumber; }
      set
      {
        // Null throws and leaves the stored number as it was; no format check is made on non-null
        // input.
        if (value == null)
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        phoneNumber = value;
      }
    }

    public String Comment
    {
      get { return comment; }
      set
      {
        comment = value;
      }
    }

    public Boolean IsMain
    {
      get { return isMain; }
      set
      {
        isMain = value;
      }
    }
  }

  /// <summary>
  /// Its constructor takes only the id; the name can be given only through the Name property.
  /// </summary>
  [DataClass("DiscountCardTypeDto")]
  public class DiscountCardTypeDto
  {
    /// <summary>
    /// Callable only from this class or a subclass; the instance has Guid.Empty and Name "".
    /// </summary>
    protected DiscountCardTypeDto()
    {
    }

    /// <summary>
    /// name keeps its "" initializer. new DiscountCardTypeDto(g) returns Id g and Name "".
    /// </summary>
    public DiscountCardTypeDto(Guid id)
    {
      this.id = id;
    }

    public Guid Id
    {
      get { return id; }
      set
      {
        id = value;
      }
    }
    
    private Guid id;
    [NotNullField]
    [HasDefaultValue]
    private String name = "";

    public String Name
    {
      get { return name; }
      set
      {
        // Rejects null with ArgumentNullException; the earlier value remains.
        if (value == null)
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        name = value;
      }
    }
  }

  /// <summary>
  /// One discount entry, linking a card type to an optional card number, card id and sum.
  /// DeliveryOrderDto keeps these in its Discounts list.
  /// </summary>
  [DataClass("DeliveryDiscountDto")]
  public class DeliveryDiscountDto
  {
    /// <summary>
    /// Compiles with an Obsolete warning. With no initializer on discountCardType, DiscountCardType
    /// returns null until a value is set.
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public DeliveryDiscountDto()
    {
    }

    public DeliveryDiscountDto(Guid id, DiscountCardTypeDto discountCardType, System.Nullable<Decimal> discountOrIncreaseSum)
    {
      this.id = id;
      this.discountCardType = discountCardType;
      this.discountOrIncreaseSum = discountOrIncreaseSum;
    }

    /// <summary>
    /// Leaves discountOrIncreaseSum, cardNumber and discountCardId null.
    /// </summary>
    public DeliveryDiscountDto(Guid id, DiscountCardTypeDto discountCardType)
    {
      this.id = id;
      this.discountCardType = discountCardType;
    }

    public Guid Id
    {
      get { return id; }
      set
      {
        id = value;
      }
    }

    private Guid id;
    /// <summary>
    /// Has NotNullField but, unlike the string fields, no HasDefaultValue or initializer. Non-null
    /// is enforced only by the setter below.
    /// </summary>
    [NotNullField]
    private DiscountCardTypeDto discountCardType;
    private String cardNumber;
    private System.Nullable<Guid> discountCardId;
    /// <summary>
    /// Null (no sum) differs from 0m, for which HasValue is true. The class applies no sign or
    /// range check.
    /// </summary>
    private System.Nullable<Decimal> discountOrIncreaseSum;

    public DiscountCardTypeDto DiscountCardType
    {
      get { return discountCardType; }
      set
      {
        // Once set, the card type cannot be cleared through this property, because null throws.
        if (value == null)
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        discountCardType = value;
      }
    }

    public String CardNumber
    {
      get { return cardNumber; }
      set
      {
        cardNumber = value;
      }
    }

    public System.Nullable<Guid> DiscountCardId
    {
      get { return discountCardId; }
      set
      {
        discountCardId = value;
      }
    }

    public System.Nullable<Decimal> DiscountOrIncreaseSum
    {
      get { return discountOrIncreaseSum; }
      set
      {
        discountOrIncreaseSum = value;
      }
    }
  }

  /// <summary>
  /// Same pattern as ConceptionDto: an id and a name that the setter keeps non-null.
  /// DeliveryOrderDto.MarketingSource refers to it.
  /// </summary>
  [DataClass("MarketingSourceDto")]
  public class MarketingSourceDto
  {
    /// <summary>
    /// Only reachable from this class or subclasses; it yields Guid.Empty and "".
    /// </summary>
    protected MarketingSourceDto()
    {
    }

    public MarketingSourceDto(Guid id, String name)
    {
      this.id = id;
      this.name = name;
    }

    public Guid Id
    {
      get { return id; }
      set
      {
        id = value;
      }
    }
    
    private Guid id;
    [NotNullField]
    [HasDefaultValue]
    private String name = "";

    public String Name
    {
      get { return name; }
      set
      {
        // Throws on null and keeps the previous name.
        if (value == null)
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        name = value;
      }
    }
  }
  
  /// <summary>
  /// Pairs a RemovalTypeDto with a comment. Neither has a null guard, so both may be null.
  /// </summary>
  [DataClass("DeletionMethodDto")]
  public class DeletionMethodDto
  {
    /// <summary>
    /// Compiles with an Obsolete warning and leaves both fields null.
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public DeletionMethodDto()
    {
    }

    public DeletionMethodDto(RemovalTypeDto removalType, String comment)
    {
      this.removalType = removalType;
      this.comment = comment;
    }

    private RemovalTypeDto removalType;
    private String comment;

    public RemovalTypeDto RemovalType
    {
      get { return removalType; }
      set
      {
       removalType = value;
      }
    }

    public String Comment
    {
      get { return comment; }
      set
      {
        comment = value;
      }
    }
  }

  /// <summary>
  /// One combo line, kept in DeliveryOrderDto.DeliveryComboItems. The id is required by both public
  /// constructors.
  /// </summary>
  [DataClass("DeliveryOrderComboDto")]
  public class DeliveryOrderComboDto
  {
    /// <summary>
    /// Restricted to this class and subclasses.
    /// </summary>
    protected DeliveryOrderComboDto()
    {
    }

    /// <summary>
    /// Copies all seven values as given; the nullable ids and price may be null.
    /// </summary>
    public DeliveryOrderComboDto(Guid id, String name, int amount, System.Nullable<Decimal> price, System.Nullable<Guid> sourceId, System.Nullable<Guid> programId, System.Nullable<Guid> guestId)
    {
      this.id = id;
      this.name = name;
      this.amount = amount;
      this.price = price;
      this.sourceId = sourceId;
      this.programId = programId;
      this.guestId = guestId;
    }

    /// <summary>
    /// Only the id is set. Name is null, Amount 0, and Price, SourceId, ProgramId and GuestId are
    /// null.
    /// </summary>
    public DeliveryOrderComboDto(Guid id)
    {
      this.id = id;
    }

    public Guid Id
    {
      get { return id; }
      set
      {
        id = value;
      }
    }
    
    private Guid id;
    private String name;
    /// <summary>
    /// A plain int with no range check, so 0 or negative counts are stored unchanged.
    /// </summary>
    private int amount;
    /// <summary>
    /// Null price is distinct from 0m; HasValue tells them apart.
    /// </summary>
    private System.Nullable<Decimal> price;
    private System.Nullable<Guid> sourceId;
    private System.Nullable<Guid> programId;
    private System.Nullable<Guid> guestId;

    public String Name
    {
      get { return name; }
      set
      {
        name = value;
      }
    }

    public int Amount
    {
      get { return amount; }
      set
      {
        amount = value;
      }
    }

    public System.Nullable<Decimal> Price
    {
      get { return price; }
      set
      {
        price = value;
      }
    }

    public System.Nullable<Guid> SourceId
    {
        get { return sourceId; }
        set
        {
            sourceId = value;
        }
    }

    public System.Nullable<Guid> ProgramId
    {
      get { return programId; }
      set
      {
        programId = value;
      }
    }

    public System.Nullable<Guid> GuestId
    {
      get { return guestId; }
      set
      {
        guestId = value;
      }
    }
  }

  /// <summary>
  /// The central order record. It aggregates status, conception, address, customer, discounts, line
  /// items, payments, guests, combos, timing, ratings and routing data. All logic is plain storage;
  /// no value here is computed from another.
  /// </summary>
  [DataClass("DeliveryOrderDto")]
  public class DeliveryOrderDto
  {
    /// <summary>
    /// Public and not marked Obsolete. Every nullable and reference field starts null, bools false
    /// and ints 0, and the readonly lists start empty.
    /// </summary>
    public DeliveryOrderDto()
    {
    }

    /// <summary>
    /// Fills twenty fields. The rest keep their defaults. For example, sourceId, orderId, courier
    /// and every timestamp stay null, isSelfService stays false, and Discounts stays empty.
    /// </summary>
    public DeliveryOrderDto(System.Nullable<Guid> deliveryId, System.Nullable<Decimal> discountOrIncreaseSum, DeliveryStatusDto deliveryStatus, ConceptionDto conception, String phoneNumber, System.Nullable<Decimal> orderSum, DeliveryAddressDto address, System.Nullable<DateTime> deliveryDate, System.Nullable<Boolean> isDeliveryDateSelectedManuallyForExternalOrder, String deliveryNumber, CustomerDto customer, String customerName, int revision, DeliveryProblemDto problem, DeliveryCancelCauseDto deliveryCancelCause, String deliveryCancelComment, Boolean isOrderDeleted, int personsCount, Boolean splitBetweenPersons, String opinionComment)
    {
      this.deliveryId = deliveryId;
      this.discountOrIncreaseSum = discountOrIncreaseSum;
      this.deliveryStatus = deliveryStatus;
      this.conception = conception;
      this.phoneNumber = phoneNumber;
      this.orderSum = orderSum;
      this.address = address;
      this.deliveryDate = deliveryDate;
      this.isDeliveryDateSelectedManuallyForExternalOrder = isDeliveryDateSelectedManuallyForExternalOrder;
      this.deliveryNumber = deliveryNumber;
      this.customer = customer;
      this.customerName = customerName;
      this.revision = revision;
      this.problem = problem;
      this.deliveryCancelCause = deliveryCancelCause;
      this.deliveryCancelComment = deliveryCancelComment;
      this.isOrderDeleted = isOrderDeleted;
      this.personsCount = personsCount;
      this.splitBetweenPersons = splitBetweenPersons;
      this.opinionComment = opinionComment;
    }

    /// <summary>
    /// Unlike the required Guid ids of the smaller classes, this id may be null.
    /// </summary>
    private System.Nullable<Guid> deliveryId;
    private System.Nullable<Guid> sourceId;
    /// <summary>
    /// The four moved-to and moved-from ids are independent nullables; the class does not require
    /// them to be set together.
    /// </summary>
    private System.Nullable<Guid> movedToDeliveryId;
    private System.Nullable<Guid> movedFromDeliveryId;
    private System.Nullable<Guid> movedToTerminalGroupId;
    private System.Nullable<Guid> movedFromTerminalGroupId;
    private System.Nullable<Guid> orderId;
    /// <summary>
    /// Kept next to the discounts list, but the class does not copy values between the single
    /// discount and the list.
    /// </summary>
    [Obsolete("Deprecated in Java code")]
    private DeliveryDiscountDto discount;
    [Obsolete("Deprecated in Java code")]
    private System.Nullable<Decimal> discountOrIncreaseSum;

    /// <summary>
    /// Each instance creates its own empty list, and readonly keeps that reference fixed. Callers
    /// change the contents through Discounts and cannot swap the list or set it to null.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly System.Collections.Generic.List<DeliveryDiscountDto> discounts = new System.Collections.Generic.List<DeliveryDiscountDto>();
    private DeliveryStatusDto deliveryStatus;
    private ConceptionDto conception;
    private String phoneNumber;
    private String phoneExtension;
    private String emailAddress;
    private String comment;
    private System.Nullable<Decimal> orderSum;
    [Obsolete("Deprecated in Java code")]
    private System.Nullable<Decimal> sumToPay;

    /// <summary>
    /// Same rule as discounts: the item, payment, guest and combo lists are each created per
    /// instance, exposed by reference and never null.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly System.Collections.Generic.List<DeliveryOrderItemDto> deliveryOrderItems = new System.Collections.Generic.List<DeliveryOrderItemDto>();

    [NotNullField]
    [HasDefaultValue]
    private readonly System.Collections.Generic.List<DeliveryPaymentItemDto> paymentItems = new System.Collections.Generic.List<DeliveryPaymentItemDto>();

    [NotNullField]
    [HasDefaultValue]
    private readonly System.Collections.Generic.List<DeliveryOrderGuestDto> deliveryGuestItems = new System.Collections.Generic.List<DeliveryOrderGuestDto>();

    [NotNullField]
    [HasDefaultValue]
    private readonly System.Collections.Generic.List<DeliveryOrderComboDto> deliveryComboItems = new System.Collections.Generic.List<DeliveryOrderComboDto>();
    private DeliveryAddressDto address;
    private System.Nullable<DateTime> deliveryDate;
    private System.Nullable<Boolean> isDeliveryDateSelectedManuallyForExternalOrder;
    private String deliveryNumber;
    private CustomerDto customer;
    private String customerName;
    /// <summary>
    /// Unlike the readonly lists, this list has no initializer and has a setter. It starts null and
    /// can be replaced or set back to null.
    /// </summary>
    private System.Collections.Generic.List<CustomerDto> customersWithOrganizationDetailsInfo;
    /// <summary>
    /// Stored as given; nothing in the class increments or compares it.
    /// </summary>
    private int revision;
    private DeliveryProblemDto problem;
    private DeliveryCancelCauseDto deliveryCancelCause;
    private String deliveryCancelComment;
    private OrderTypeDto orderType;

    /// <summary>
    /// The explicit false matches the bool default; the attribute sits on it, as on the other flags
    /// with initializers.
    /// </summary>
    [HasDefaultValue]
    private Boolean isSelfService = false;
    private UserDto courier;
    private DeliveryExternalCourierServiceDataDto ecsData;
    
    [HasDefaultValue]
    private Boolean isCourierSelectedManually = false;
    private UserDto deliveryOperator;
    [Obsolete("Deprecated in Java code")]
    private System.Nullable<DateTime> cookingStartedTime;
    private System.Nullable<DateTime> createdTime;
    private System.Nullable<DateTime> confirmTime;
    private System.Nullable<DateTime> printTime;
    private System.Nullable<DateTime> packedTime;
    private System.Nullable<DateTime> cookingFinishTime;
    private System.Nullable<DateTime> sendTime;
    private System.Nullable<DateTime> billTime;
    private System.Nullable<DateTime> actualTime;
    private System.Nullable<DateTime> closeTime;
    private System.Nullable<DateTime> cancelTime;
    private System.Nullable<DateTime> predictedCookingCompleteTime;
    private System.Nullable<DateTime> predictedDeliveryTime;
    private System.Nullable<DateTime> estimatedTimeOfArrival;
    /// <summary>
    /// A nullable count of minutes; null means unset, and 0 is a stored value.
    /// </summary>
    private System.Nullable<long> deliveryDurationInMinutes;
    [Obsolete("Deprecated in Java code")]
    private Boolean isOrderDeleted;
    private String sourceKey;
    private MarketingSourceDto marketingSource;
    private int personsCount;
    private Boolean splitBetweenPersons;
    private OrderLocationDto location;
    private String zone;
    /// <summary>
    /// Null means no position; any int, including negatives, is accepted.
    /// </summary>
    private System.Nullable<int> indexInCourierRoute;

    [HasDefaultValue]
    private Boolean isCustomerAuthorizedInBraratroBiz = false;
    private String opinionComment;
    /// <summary>
    /// The four averages are stored values; nothing here derives them from opinionMarks.
    /// </summary>
    private System.Nullable<double> avgMark;
    private System.Nullable<double> avgCourierMark;
    private System.Nullable<double> avgOperatorMark;
    private System.Nullable<double> avgFoodMark;

    [NotNullField]
    [HasDefaultValue]
    private readonly System.Collections.Generic.List<SurveyItemResponseDto> opinionMarks = new System.Collections.Generic.List<SurveyItemResponseDto>();

    /// <summary>
    /// A List of Guid, so duplicates and Guid.Empty are accepted as added.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly System.Collections.Generic.List<Guid> appliedManualConditions = new System.Collections.Generic.List<Guid>();
    /// <summary>
    /// Held as an opaque string; the class neither computes nor checks it.
    /// </summary>
    private String lastVerifiedDeliveryRestrictionsHash;
    private System.Nullable<long> lastDefaultTerminalDeliveryDurationInMinutes;
    private System.Nullable<Boolean> isAsap;
    private String braratroCard5Coupon;
    private System.Nullable<Guid> referrerId;
    private String customApiData;

    public System.Nullable<Guid> DeliveryId
    {
      get { return deliveryId; }
      set
      {
        deliveryId = value;
      }
    }

    public System.Nullable<Guid> SourceId
    {
        get { return sourceId; }
        set
        {
          sourceId = value;
        }
    }

    public System.Nullable<Guid> MovedToDeliveryId
    {
      get { return movedToDeliveryId; }
      set
      {
        movedToDeliveryId = value;
      }
    }

    public System.Nullable<Guid> MovedFromDeliveryId
    {
      get { return movedFromDeliveryId; }
      set
      {
        movedFromDeliveryId = value;
      }
    }

    public System.Nullable<Guid> MovedToTerminalGroupId
    {
      get { return movedToTerminalGroupId; }
      set
      {
        movedToTerminalGroupId = value;
      }
    }

    public System.Nullable<Guid> MovedFromTerminalGroupId
    {
      get { return movedFromTerminalGroupId; }
      set
      {
        movedFromTerminalGroupId = value;
      }
    }

    public System.Nullable<Guid> OrderId
    {
      get { return orderId; }
      set
      {
        orderId = value;
      }
    }

    [Obsolete("Deprecated in Java code")]
    public DeliveryDiscountDto Discount
    {
      get { return discount; }
      set
      {
        discount = value;
      }
    }

    [Obsolete("Deprecated in Java code")]
    public System.Nullable<Decimal> DiscountOrIncreaseSum
    {
      get { return discountOrIncreaseSum; }
      set
      {
        discountOrIncreaseSum = value;
      }
    }

    /// <summary>
    /// Returns the same list object each time, so additions made through one reference are seen by
    /// every holder of this order.
    /// </summary>
    public System.Collections.Generic.List<DeliveryDiscountDto> Discounts
    {
      get { return discounts; }
    }

    public DeliveryStatusDto DeliveryStatus
    {
      get { return deliveryStatus; }
      set
      {
        deliveryStatus = value;
      }
    }

    public ConceptionDto Conception
    {
      get { return conception; }
      set
      {
        conception = value;
      }
    }

    public String PhoneNumber
    {
      get { return phoneNumber; }
      set
      {
        phoneNumber = value;
      }
    }

    public String PhoneExtension
    {
      get { return phoneExtension; }
      set
      {
        phoneExtension = value;
      }
    }

    public String EmailAddress
    {
      get { return emailAddress; }
      set
      {
        emailAddress = value;
      }
    }

    public String Comment
    {
      get { return comment; }
      set
      {
        comment = value;
      }
    }

    public System.Nullable<Decimal> OrderSum
    {
      get { return orderSum; }
      set
      {
        orderSum = value;
      }
    }

    [Obsolete("Deprecated in Java code")]
    public System.Nullable<Decimal> SumToPay
    {
      get { return sumToPay; }
      set
      {
        sumToPay = value;
      }
    }

    /// <summary>
    /// Getter only. Items are added to or removed from the returned list in place.
    /// </summary>
    public System.Collections.Generic.List<DeliveryOrderItemDto> DeliveryOrderItems
    {
      get { return deliveryOrderItems; }
    }

    public System.Collections.Generic.List<DeliveryPaymentItemDto> PaymentItems
    {
      get { return paymentItems; }
    }

    public System.Collections.Generic.List<DeliveryOrderGuestDto> DeliveryGuestItems
    {
      get { return deliveryGuestItems; }
    }

    public System.Collections.Generic.List<DeliveryOrderComboDto> DeliveryComboItems
    {
      get { return deliveryComboItems; }
    }

    public DeliveryAddressDto Address
    {
      get { return address; }
      set
      {
        address = value;
      }
    }

    public System.Nullable<DateTime> DeliveryDate
    {
      get { return deliveryDate; }
      set
      {
        deliveryDate = value;
      }
    }

    public System.Nullable<Boolean> IsDeliveryDateSelectedManuallyForExternalOrder
    {
      get { return isDeliveryDateSelectedManuallyForExternalOrder; }
      set
      {
        isDeliveryDateSelectedManuallyForExternalOrder = value;
      }
    }

    public String DeliveryNumber
    {
      get { return deliveryNumber; }
      set
      {
        deliveryNumber = value;
      }
    }

    public CustomerDto Customer
    {
      get { return customer; }
      set
      {
        customer = value;
      }
    }

    public String CustomerName
    {
      get { return customerName; }
      set
      {
        customerName = value;
      }
    }

    /// <summary>
    /// Can return null, because the field starts unset. Callers need a null check here but not on
    /// the readonly lists.
    /// </summary>
    public  System.Collections.Generic.List<CustomerDto> CustomersWithOrganizationDetailsInfo
    {
      get
      {
        return customersWithOrganizationDetailsInfo;
      }
      set
      {
        customersWithOrganizationDetailsInfo = value;
      }
    }

    /// <summary>
    /// A plain int; any value, including negatives, is stored unchanged.
    /// </summary>
    public int Revision
    {
      get { return revision; }
      set
      {
        revision = value;
      }
    }

    public DeliveryProblemDto Problem
    {
      get { return problem; }
      set
      {
        problem = value;
      }
    }

    public DeliveryCancelCauseDto DeliveryCancelCause
    {
      get { return deliveryCancelCause; }
      set
      {
        deliveryCancelCause = value;
      }
    }

    public String DeliveryCancelComment
    {
      get { return deliveryCancelComment; }
      set
      {
        deliveryCancelComment = value;
      }
    }

    public OrderTypeDto OrderType
    {
      get { return orderType; }
      set
      {
       orderType = value;
      }
    }

    public Boolean IsSelfService
    {
      get { return isSelfService; }
      set
      {
        isSelfService = value;
      }
    }

    public UserDto Courier
    {
      get { return courier; }
      set
      {
        courier = value;
      }
    }

    public DeliveryExternalCourierServiceDataDto EcsData
    {
      get { return ecsData; }
      set
      {
        ecsData = value;
      }
    }

    public Boolean IsCourierSelectedManually
    {
      get { return isCourierSelectedManually; }
      set
      {
        isCourierSelectedManually = value;
      }
    }

    public UserDto DeliveryOperator
    {
      get { return deliveryOperator; }
      set
      {
        deliveryOperator = value;
      }
    }

    [Obsolete("Deprecated in Java code")]
    public System.Nullable<DateTime> CookingStartedTime
    {
      get { return cookingStartedTime; }
      set
      {
        cookingStartedTime = value;
      }
    }

    public System.Nullable<DateTime> CreatedTime
    {
      get { return createdTime; }
      set
      {
        createdTime = value;
      }
    }

    public System.Nullable<DateTime> ConfirmTime
    {
      get { return confirmTime; }
      set
      {
        confirmTime = value;
      }
    }

    public System.Nullable<DateTime> PrintTime
    {
      get { return printTime; }
      set
      {
        printTime = value;
      }
    }

    public System.Nullable<DateTime> PackedTime
    {
      get { return packedTime; }
      set
      {
        packedTime = value;
      }
    }

    public System.Nullable<DateTime> CookingFinishTime
    {
      get { return cookingFinishTime; }
      set
      {
        cookingFinishTime = value;
      }
    }

    public System.Nullable<DateTime> SendTime
    {
      get { return sendTime; }
      set
      {
        sendTime = value;
      }
    }

    public System.Nullable<DateTime> BillTime
    {
      get { return billTime; }
      set
      {
        billTime = value;
      }
    }

    public System.Nullable<DateTime> ActualTime
    {
      get { return actualTime; }
      set
      {
        actualTime = value;
      }
    }

    public System.Nullable<DateTime> CloseTime
    {
      get { return closeTime; }
      set
      {
        closeTime = value;
      }
    }

    public System.Nullable<DateTime> CancelTime
    {
      get { return cancelTime; }
      set
      {
        cancelTime = value;
      }
    }

    public System.Nullable<DateTime> PredictedCookingCompleteTime
    {
      get { return predictedCookingCompleteTime; }
      set
      {
        predictedCookingCompleteTime = value;
      }
    }

    public System.Nullable<DateTime> PredictedDeliveryTime
    {
      get { return predictedDeliveryTime; }
      set
      {
        predictedDeliveryTime = value;
      }
    }

    /// <summary>
    /// The one-line accessors behave the same as the multi-line ones above.
    /// </summary>
    public System.Nullable<DateTime> EstimatedTimeOfArrival
    {
      get { return estimatedTimeOfArrival; }
      set { estimatedTimeOfArrival = value; }
    }

    public System.Nullable<long> DeliveryDurationInMinutes
    {
      get { return deliveryDurationInMinutes; }
      set { deliveryDurationInMinutes = value; }
    }

    [Obsolete("Deprecated in Java code")]
    public Boolean IsOrderDeleted
    {
      get { return isOrderDeleted; }
      set
      {
        isOrderDeleted = value;
      }
    }

    public String SourceKey
    {
      get { return sourceKey; }
      set
      {
        sourceKey = value;
      }
    }

    public MarketingSourceDto MarketingSource
    {
      get { return marketingSource; }
      set
      {
        marketingSource = value;
      }
    }

    /// <summary>
    /// No link to the guest list or to SplitBetweenPersons is enforced; each is stored on its own.
    /// </summary>
    public int PersonsCount
    {
      get { return personsCount; }
      set
      {
        personsCount = value;
      }
    }

    public Boolean SplitBetweenPersons
    {
      get { return splitBetweenPersons; }
      set
      {
        splitBetweenPersons = value;
      }
    }

    public OrderLocationDto Location
    {
      get { return location; }
      set
      {
        location = value;
      }
    }

    public String Zone
    {
      get { return zone; }
      set
      {
        zone = value;
      }
    }

    public System.Nullable<int> IndexInCourierRoute
    {
      get { return indexInCourierRoute; }
      set
      {
        indexInCourierRoute = value;
      }
    }

    public Boolean IsCustomerAuthorizedInBraratroBiz
    {
      get { return isCustomerAuthorizedInBraratroBiz; }
      set
      {
        isCustomerAuthorizedInBraratroBiz = value;
      }
    }

    public String OpinionComment
    {
      get { return opinionComment; }
      set
      {
        opinionComment = value;
      }
    }

    public System.Nullable<double> AvgMark
    {
      get { return avgMark; }
      set
      {
        avgMark = value;
      }
    }

    public System.Nullable<double> AvgCourierMark
    {
      get { return avgCourierMark; }
      set
      {
        avgCourierMark = value;
      }
    }

    public System.Nullable<double> AvgOperatorMark
    {
      get { return avgOperatorMark; }
      set
      {
        avgOperatorMark = value;
      }
    }

    public System.Nullable<double> AvgFoodMark
    {
      get { return avgFoodMark; }
      set
      {
        avgFoodMark = value;
      }
    }

    public System.Collections.Generic.List<SurveyItemResponseDto> OpinionMarks
    {
      get { return opinionMarks; }
    }

    /// <summary>
    /// Returns the shared list by reference; adding the same Guid twice stores it twice.
    /// </summary>
    public System.Collections.Generic.List<Guid> AppliedManualConditions
    {
      get { return appliedManualConditions; }
    }

    public String LastVerifiedDeliveryRestrictionsHash
    {
      get { return lastVerifiedDeliveryRestrictionsHash; }
      set
      {
        lastVerifiedDeliveryRestrictionsHash = value;
      }
    }

    public System.Nullable<long> LastDefaultTerminalDeliveryDurationInMinutes
    {
      get { return lastDefaultTerminalDeliveryDurationInMinutes; }
      set
      {
        lastDefaultTerminalDeliveryDurationInMinutes = value;
      }
    }

    /// <summary>
    /// Three states: null (unset), true and false.
    /// </summary>
    public System.Nullable<Boolean> IsAsap
    {
      get { return isAsap; }
      set
      {
        isAsap = value;
      }
    }

    public String BraratroCard5Coupon
    {
      get { return braratroCard5Coupon; }
      set
      {
        braratroCard5Coupon = value;
      }
    }

    public System.Nullable<Guid> ReferrerId
    {
      get { return referrerId; }
      set
      {
        referrerId = value;
      }
    }

    public String CustomApiData
    {
      get { return customApiData; }
      set
      {
        customApiData = value;
      }
    }
  }

  /// <summary>
  /// A problem flag and an optional text, kept independent, so HasProblem false with non-null text
  /// is accepted.
  /// </summary>
  [DataClass("DeliveryProblemDto")]
  public class DeliveryProblemDto
  {
    /// <summary>
    /// Restricted to this class and subclasses; the result has HasProblem false and Problem null.
    /// </summary>
    protected DeliveryProblemDto()
    {
    }

    /// <summary>
    /// Problem stays null until set through the property.
    /// </summary>
    public DeliveryProblemDto(Boolean hasProblem)
    {
      this.hasProblem = hasProblem;
    }

    public Boolean HasProblem
    {
      get { return hasProblem; }
      set
      {
        hasProblem = value;
      }
    }
    
    private Boolean hasProblem;
    private String problem;

    public String Problem
    {
      get { return problem; }
      set
      {
        problem = value;
      }
    }
  }
  
  /// <summary>
  /// A coordinate pair. Its public parameterless constructor yields 0,0 rather than an unset state.
  /// </summary>
  [DataClass("OrderLocationDto")]
  public class OrderLocationDto
  {
    public OrderLocationDto()
    {
    }
    
    /// <summary>
    /// No range check; for example, latitude 95 or longitude -400 is stored as given.
    /// </summary>
    public OrderLocationDto(double latitude, double longitude)
    {
      this.latitude = latitude;
      this.longitude = longitude;
    }
    
    private double latitude;
    private double longitude;
 
    public double Latitude 
    { 
      get { return latitude; } 
      set 
      { 
        latitude = value; 
      }
    } 
    
    public double Longitude 
    { 
      get { return longitude; } 
      set 
      { 
        longitude = value; 
      }
    } 
  }

  /// <summary>
  /// Same shape as DiscountCardTypeDto: id from the constructor, and a non-null name defaulting to
  /// "".
  /// </summary>
  [DataClass("OrderTypeDto")]
  public class OrderTypeDto
  {
    protected OrderTypeDto()
    {
    }

    /// <summary>
    /// Name reads "" until assigned through the property.
    /// </summary>
    public OrderTypeDto(Guid id)
    {
      this.id = id;
    }

    public Guid Id
    {
      get { return id; }
      set
      {
        id = value;
      }
    }
    
    private Guid id;
    [NotNullField]
    [HasDefaultValue]
    private String name = "";

    public String Name
    {
      get { return name; }
      set
      {
        // Null throws ArgumentNullException and leaves the previous name.
        if (value == null)
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        name = value;
      }
    }
  }

  /// <summary>
  /// Like OrderTypeDto, but its parameterless constructor is public and carries the Obsolete mark.
  /// </summary>
  [DataClass("PaymentTypeDto")]
  public class PaymentTypeDto
  {
    /// <summary>
    /// Calling it from C# compiles with a warning and gives Guid.Empty and Name "".
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public PaymentTypeDto()
    {
    }

    /// <summary>
    /// Only the id is set; name keeps its "" initializer.
    /// </summary>
    public PaymentTypeDto(Guid id)
    {
      this.id = id;
    }

    public Guid Id
    {
      get { return id; }
      set
      {
        id = value;
      }
    }
    
    private Guid id;
    [NotNullField]
    [HasDefaultValue]
    private String name = "";

    public String Name
    {
      get { return name; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        name = value;
      }
    }
  }

  /// <summary>
  /// One rating entry; DeliveryOrderDto keeps these in OpinionMarks.
  /// </summary>
  [DataClass("SurveyItemResponseDto")]
  public class SurveyItemResponseDto
  {
    protected SurveyItemResponseDto()
    {
    }

    /// <summary>
    /// surveyItemId may be null. mark is an int with no range check, so 0 or negative values are
    /// stored as given.
    /// </summary>
    public SurveyItemResponseDto(System.Nullable<Guid> surveyItemId, int mark)
    {
      this.surveyItemId = surveyItemId;
      this.mark = mark;
    }

    private System.Nullable<Guid> surveyItemId;
    private int mark;

    public System.Nullable<Guid> SurveyItemId
    {
      get { return surveyItemId; }
      set
      {
        surveyItemId = value;
      }
    }

    public int Mark
    {
      get { return mark; }
      set
      {
        mark = value;
      }
    }
  }
}
