/*
 * Declares the delivery entity with its timing, customer, courier, payment and rating fields, plus
 * appearance settings per delivery status. Delivery is a plain state holder: almost every property
 * reads or writes its field directly, and some fields get defaults from initializers. Status,
 * Problem and Group are the exceptions, since their setters reject null. The sale items and
 * opinion marks are exposed as the live sets themselves, so callers change them in place.
 * DeliveryAppearanceSettings keeps one color pair per appearance status in a dictionary it owns.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

	[DataClass("Delivery")]
	public class Delivery : SimpleDepartmentableEntity, WithAnonymized {

		[HasDefaultValue]
#pragma warning disable IDE1006 // Стили именования
		private bool anonymized;

        #region Departmentable implementation
        
        private DepartmentEntity department;

#pragma warning restore IDE1006 // Стили именования

        #endregion Departmentable implementation


        #region General Information

        private System.DateTime date;

		[HasDefaultValue] private string comment = "";

        private System.Guid? sourceId;

        /// <summary>
        /// The moved-to and moved-from delivery and terminal group ids are independent nullable
        /// values. Nothing here keeps a pair consistent, so code that moves a delivery has to set
        /// each side itself.
        /// </summary>
        private System.Guid? movedToDeliveryId;

        private System.Guid? movedFromDeliveryId;

        private System.Guid? movedToTerminalGroupId;

        private System.Guid? movedFromTerminalGroupId;

        private System.Guid? orderId;

        [HasDefaultValue]
        private bool isSelfService;

        /// <summary>
        /// The courier is held both as a User reference and as a separate nullable id. They are
        /// written through separate properties and are not synchronized here; the same holds for
        /// the delivery operator below.
        /// </summary>
        private User courier;
        private System.Guid? courierId;
        private DeliveryExternalCourierServiceData ecsData;
        [HasDefaultValue]
        private bool isCourierSelectedManually;
        private User deliveryOperator;
        private System.Guid? deliveryOperatorId;
        
        #endregion General Information
        
        #region Time information

        /// <summary>
        /// Neither constructor takes a number, so it stays 0 until Number is assigned.
        /// </summary>
        [HasDefaultValue]
		private int number = 0;

        /// <summary>
        /// createTime and date are non-nullable and are set by both public constructors. The
        /// nullable time points below stay null until assigned, so null is distinct from any real
        /// time.
        /// </summary>
        private System.DateTime createTime;

        private System.DateTime? confirmTime;

        private System.DateTime? cookingStartedTime;

        private System.DateTime? printTime;

        private System.DateTime? packedTime;

        private System.DateTime? cookingFinishTime;

        private System.DateTime? sendTime;

        private System.DateTime? actualTime;

        private System.DateTime? closeTime;

        private System.DateTime? billTime;

        private System.DateTime? cancelTime;

        /// <summary>
        /// Predicted time. In the future - when the order will be prepared, in the past - when the order was prepared (CookingFinishTime=PredictedCookingCompleteTime)
        /// </summary>
        private System.DateTime? predictedCookingCompleteTime = null;

        /// <summary>
        /// Predicted time. In the future - when the order will be delivered, in the past - when the order was delivered (CloseTime=PredictedDeliveryTime)
        /// </summary>
        private System.DateTime? predictedDeliveryTime = null;

        private System.DateTime? estimatedTimeOfArrival;

        /// <summary>
        /// Nullable, so null (no value stored) is distinct from a duration of 0.
        /// </summary>
        private long? deliveryDurationInMinutes;

        private long? lastDefaultTerminalDeliveryDurationInMinutes;

        /// <summary>
        /// Nullable bool, so null is a third state apart from true and false.
        /// </summary>
        private bool? isAsap;
        
        #endregion Time information

        #region Payment information

        [HasDefaultValue]
        private bool billPrinted;

        [HasDefaultValue]
        private bool isPrintedBillActual;

        #endregion


        [HasDefaultValue] private string customerPhoneNumber = "";

        private string customerPhoneExtension;

        private string customerName;

        [HasDefaultValue] private string customerEmail = "";

        /// <summary>
        /// The constructor overload without a customer leaves this null. The name, phone and email
        /// strings above are stored separately and are not filled from the customer here.
        /// </summary>
        private Customer customer;


        private DeliveryAddress address;

        /// <summary>
        /// Marked NotNullField and guarded by the Status setter; problem and group below get the
        /// same treatment.
        /// </summary>
        [NotNullField]
        private DeliveryStatus status;

        private DeliveryCancelCause deliveryCancelCause;

        private string deliveryCancelComment;

        /// <summary>
        /// Starts at 0. The property stores any value as given, with no increment logic and no
        /// checks.
        /// </summary>
        [HasDefaultValue]
        private int syncRevision;

        [NotNullField]
        private DeliveryProblem problem;

        /// <summary>
        /// Starts at 1 rather than 0, but the setter accepts any int, including 0 and negative
        /// values.
        /// </summary>
        [HasDefaultValue]
        private int personsCount = 1;

        /// <summary>
        /// Readonly and created inline, so the set is never null and its reference never changes.
        /// As a HashSet, it drops an item that is equal, by Equals and GetHashCode, to one already
        /// present.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly System.Collections.Generic.HashSet<DeliverySaleItem> deliverySaleItems = new System.Collections.Generic.HashSet<DeliverySaleItem>();

        [NotNullField]
        private Group group;

        private string sourceKey;

        private MarketingSource marketingSource;

        [HasDefaultValue]
        private bool splitBetweenPersons;

        /// <summary>
        /// Latitude and longitude are nullable and set independently, so one can be present without
        /// the other.
        /// </summary>
        private double? latitude;

        private double? longitude;

        private string zone;

        /// <summary>
        /// Nullable, so null is distinct from position 0.
        /// </summary>
        private int? indexInCourierRoute;

        [HasDefaultValue]
        private bool isCustomerAuthorizedInBraratroBiz;

        /// <summary>
        /// The paid sum and the mark averages are stored as given; nothing here computes them from
        /// OpinionMarks.
        /// </summary>
        private decimal? payedSum;

        private double? avgMark;

        private double? avgCourierMark;

        private double? avgOperatorMark;

        private double? avgFoodMark;

        private string opinionComment;

        /// <summary>
        /// Same ownership as deliverySaleItems: created once, never replaced, and changed only in
        /// place.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        readonly System.Collections.Generic.HashSet<SurveyItemResponse> opinionMarks = new System.Collections.Generic.HashSet<SurveyItemResponse>();


		protected Delivery()
		{
		}

		/// <summary>
		/// Both public constructors set date, create time, status, problem and group, and this one
		/// also sets the customer. They write the fields directly, so the null checks in the
		/// Status, Problem and Group setters do not run here.
		/// </summary>
		public Delivery(System.Guid id, System.DateTime date, System.DateTime createTime, Customer customer, DeliveryStatus status, DeliveryProblem problem, Group group)
			: base(id) {
			this.date = date;
			this.createTime = createTime;
			this.customer = customer;
			this.status = status;
			this.problem = problem;
			this.group = group;
		}

		/// <summary>
		/// Same as the overload above, except that the customer stays null.
		/// </summary>
		public Delivery(System.Guid id, System.DateTime date, System.DateTime createTime, DeliveryStatus status, DeliveryProblem problem, Group group)
			: base(id) {
			this.date = date;
			this.createTime = createTime;
			this.status = status;
			this.problem = problem;
			this.group = group;
		}




		#region Departmentable implementation
		/// <summary>
		/// Plain fields with no checks; Department may be null.
		/// </summary>
		public bool Anonymized { get { return anonymized; } set{ anonymized = value; } }
		public DepartmentEntity Department { get { return department; } set { department = value; } }
		#endregion Departmentable implementation


        #region General Order Information

        public System.DateTime Date { get => date; set => date = value; }
        public System.Guid? SourceId
        {
            get { return sourceId; }
            set { sourceId = value; }
        }
        public System.Guid? MovedToDeliveryId
        {
            get { return movedToDeliveryId; }
            set { movedToDeliveryId = value; }
        }
        public System.Guid? MovedFromDeliveryId
        {
            get { return movedFromDeliveryId; }
            set { movedFromDeliveryId = value; }
        }
        public System.Guid? MovedToTerminalGroupId
        {
            get { return movedToTerminalGroupId; }
            set { movedToTerminalGroupId = value; }
        }
        public System.Guid? MovedFromTerminalGroupId
        {
            get { return movedFromTerminalGroupId; }
            set { movedFromTerminalGroupId = value; }
        }
        public System.Guid? OrderId
        {
            get { return orderId; }
            set { orderId = value; }
        }
        public bool IsSelfService
        {
            get { return isSelfService; }
            set { isSelfService = value; }
        }

        public User Courier
        {
            get => courier;
            set => courier = value;
        }

        public System.Guid? CourierId
        {
            get => courierId;
            set => courierId = value;
        }

        public DeliveryExternalCourierServiceData EcsData
        {
            get => ecsData;
            set => ecsData = value;
        }

        public bool IsCourierSelectedManually
        {
            get => isCourierSelectedManually;
            set => isCourierSelectedManually = value;
        }

        public User DeliveryOperator
        {
            get => deliveryOperator;
            set => deliveryOperator = value;
        }

        public System.Guid? DeliveryOperatorId
        {
            get => deliveryOperatorId;
            set => deliveryOperatorId = value;
        }

        /// <summary>
        /// Starts as an empty string, but the setter accepts null, so readers cannot assume a
        /// non-null comment.
        /// </summary>
        public string Comment { get => comment; set => comment = value; }





        #endregion General order information

        #region Order time information

        public int Number { get => number; set => number = value; }
        public System.DateTime CreateTime { get => createTime; set => createTime = value; }
        public System.DateTime? ConfirmTime { get => confirmTime; set => confirmTime = value; }
        public System.DateTime? CookingStartedTime { get => cookingStartedTime; set => cookingStartedTime = value; }
        public System.DateTime? PrintTime { get => printTime; set => printTime = value; }
        public System.DateTime? PackedTime { get => packedTime; set => packedTime = value; }
        public System.DateTime? CookingFinishTime { get => cookingFinishTime; set => cookingFinishTime = value; }
        public System.DateTime? SendTime { get => sendTime; set => sendTime = value; }
        public System.DateTime? ActualTime { get => actualTime; set => actualTime = value; }
        public System.DateTime? CloseTime { get => closeTime; set => closeTime = value; }
        public System.DateTime? BillTime { get => billTime; set => billTime = value; }
        public System.DateTime? CancelTime { get => cancelTime; set => cancelTime = value; }
        public System.DateTime? PredictedCookingCompleteTime { get => predictedCookingCompleteTime; set => predictedCookingCompleteTime = value; }
        public System.DateTime? PredictedDeliveryTime { get => predictedDeliveryTime; set => predictedDeliveryTime = value; }
        public System.DateTime? EstimatedTimeOfArrival { get => estimatedTimeOfArrival; set => estimatedTimeOfArrival = value; }
        public long? DeliveryDurationInMinutes { get => deliveryDurationInMinutes; set => deliveryDurationInMinutes = value; }
        public long? LastDefaultTerminalDeliveryDurationInMinutes { get => lastDefaultTerminalDeliveryDurationInMinutes; set => lastDefaultTerminalDeliveryDurationInMinutes = value; }


        public bool? IsAsap { get => isAsap; set => isAsap = value; }

        #endregion Order time information

        #region Payment information

        /// <summary>
        /// Flag - whether prebill is printed or not
        /// </summary>
        public bool BillPrinted
        {
            get => billPrinted;
            set => billPrinted = value;
        }

        /// <summary>
        /// Flag - whether prebill let's say CheckActual (true) or printed and then delivery editions (false)
        /// </summary>
        public bool IsPrintedBillActual
        {
            get => isPrintedBillActual;
            set => isPrintedBillActual = value;
        }

        #endregion

        #region Delivery Information

        /// <summary>
        /// Phone number and email start as empty strings, while extension and name start as null.
        /// All four setters accept null.
        /// </summary>
        public string CustomerPhoneNumber { get => customerPhoneNumber; set => customerPhoneNumber = value; }
        public string CustomerPhoneExtension { get => customerPhoneExtension; set => customerPhoneExtension = value; }
        public string CustomerName { get => customerName; set => customerName = value; }
        public string CustomerEmail { get => customerEmail; set => customerEmail = value; }
        public Customer Customer { get => customer; set => customer = value; }
        public DeliveryAddress Address { get => address; set => address = value; }
        public DeliveryStatus Status
        {
            get => status;


            set
            {
                
                // A null value throws ArgumentNullException and leaves the current status
                // unchanged.
                if (value == null)
                {
                    throw new System.ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
                }
                status = value;
            }
        }
        public DeliveryCancelCause DeliveryCancelCause { get => deliveryCancelCause; set => deliveryCancelCause = value; }
        public string DeliveryCancelComment { get => deliveryCancelComment; set => deliveryCancelComment = value; }
        public int SyncRevision
        {


            get => syncRevision;
            set => syncRevision = value;
        }
        public DeliveryProblem Problem
        {
            get => problem;


            set
            {
                

                // Same guard as Status: a null problem throws before the field is touched.
                if (value == null)
                {
                    throw new System.ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
                }
                problem = value;
            }
        }

        public int PersonsCount { get => personsCount; set => personsCount = value; }

        public Group Group
        {
            get => group;

            set
            {
                

                // The is-null pattern ignores any overloaded == on Group; the effect is the same
                // guard as for Status and Problem.
                if (value is null)
                {
                    throw new System.ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
                }
                group = value;
            }
        }

        public string SourceKey { get => sourceKey; set => sourceKey = value; }

        public MarketingSource MarketingSource { get => marketingSource; set => marketingSource = value; }


        /// <summary>
        /// Returns the owned set itself, not a copy, so adding or removing items here changes the
        /// delivery.
        /// </summary>
        public System.Collections.Generic.HashSet<DeliverySaleItem> DeliverySaleItems => deliverySaleItems;

		public bool SplitBetweenPersons { get => splitBetweenPersons; set => splitBetweenPersons = value; }

        public double? Latitude { get  => latitude;  set => latitude = value; }

        public double? Longitude { get => longitude; set => longitude = value; }

        public string Zone { get => zone; set => zone = value; }

        public int? IndexInCourierRoute { get => indexInCourierRoute; set => indexInCourierRoute = value; }

        public bool IsCustomerAuthorizedInBraratroBiz
        {
            get => isCustomerAuthorizedInBraratroBiz;
            set => isCustomerAuthorizedInBraratroBiz = value;
        }

        #endregion


        #region ResMark
        public decimal? PayedSum { get => payedSum; set => payedSum = value; }

        public double? AvgMark { get => avgMark; set => avgMark = value; }

        public double? AvgCourierMark { get => avgCourierMark; set => avgCourierMark = value; }

        public double? AvgOperatorMark { get => avgOperatorMark; set => avgOperatorMark = value; }

        public double? AvgFoodMark { get => avgFoodMark; set => avgFoodMark = value; }

        public string OpinionComment { get => opinionComment; set => opinionComment = value; }

        #endregion

        #region Surveys

        /// <summary>
        /// Like DeliverySaleItems, this returns the live set. There is no setter, so the set can be
        /// emptied but never swapped for another.
        /// </summary>
        public System.Collections.Generic.HashSet<SurveyItemResponse> OpinionMarks => opinionMarks;


        #endregion


    }




	/// <summary>
	/// Has only the implicit public parameterless constructor, so both colors are null until set.
	/// </summary>
	[DataClass("DeliveryAppearanceSetting")]
	public class DeliveryAppearanceSetting {

		private RGBColor backColorStatus;

		private RGBColor fontColorStatus;

		public RGBColor BackColorStatus { get { return backColorStatus; } set { backColorStatus = value; } }
		public RGBColor FontColorStatus { get { return fontColorStatus; } set { fontColorStatus = value; } }
	}



    /// <summary>
    /// Settings of delivery appearance
    /// </summary>
    [RootEntity]
	[DataClass("DeliveryAppearanceSettings")]
	public class DeliveryAppearanceSettings : PersistedEntity {

		/// <summary>
		/// Enabling settings
		/// </summary>
		[HasDefaultValue]
		private bool enableSettings;

	    /// <summary>
	    /// Appearance settings
	    /// </summary>
	    [NotNullField]
		[HasDefaultValue]
		private readonly System.Collections.Generic.Dictionary<DeliveryAppearanceStatus, DeliveryAppearanceSetting> appearanceSettings = new System.Collections.Generic.Dictionary<DeliveryAppearanceStatus, DeliveryAppearanceSetting>();


		protected DeliveryAppearanceSettings()
		{
		}
		public DeliveryAppearanceSettings(System.Guid id) : base(id) {
		}

		/// <summary>
		/// Returns the owned dictionary itself, so callers add or replace entries in place. The
		/// indexer setter overwrites an existing key, while Add throws ArgumentException on a
		/// duplicate, so each status maps to at most one setting.
		/// </summary>
		public System.Collections.Generic.Dictionary<DeliveryAppearanceStatus, DeliveryAppearanceSetting> AppearanceSettings { get { return appearanceSettings; } }

        #region Configuration
        /// <summary>
        /// Stored independently of the dictionary; turning it off does not clear
        /// AppearanceSettings.
        /// </summary>
        public bool EnableSettings { get => enableSettings; set => enableSettings = value; }
        #endregion
    }
}
