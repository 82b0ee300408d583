/*
 * Base for order items that go through cooking and serving. It adds to RootOrderItem the serve
 * group, mix flags, cooking, packing and serving timestamps, course, fast code, comment, product
 * size, copy source and service cheque numbers. The protected full constructor passes identity,
 * placement and deletion data to the base constructor, stores the rest in readonly fields, and
 * then runs CheckInvariants on the stored values. The parameterless constructor skips every check,
 * and the properties only return the stored fields.
 */
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
	public abstract class CookingOrderItem : RootOrderItem, ICookingOrderItem
    {
		#region Constructors

				#region Protected constructors

		/// <summary>
		/// Leaves fields at their defaults except serviceCheques, whose initializer makes it an
		/// empty array rather than null; no invariant check runs.
		/// </summary>
		protected CookingOrderItem()
		{
		}

        /// <summary>
        /// The base constructor runs before any check here, so a null serviceCheques is reported
        /// only after the base part has been built.
        /// </summary>
        protected CookingOrderItem( Guid id, Guid guestId,
									IRestaurantSection cookingPlace,
									IReadOnlyList<IRestaurantSection> additionalCookingPlaces,
									ICookingPlaceType cookingPlaceType, DateTime? printTime, IUser waiter,
									int orderRank,
									IOrderDeletionMethod deletionMethod,
									int serveGroupNumber,
									bool hasMix,
									bool mixDeleted,
									DateTime? cookingStartTime,
									DateTime? cookingFinishTime,
									DateTime? packedTime,
									DateTime? serveTime,
									DateTime? autoServicePrintDelayStart,
									bool cookingStartedByWaiter,
									bool servedOrUnservedByUser,
									int course,
									string fastCode,
									IProductOrderItemComment comment,
									TimeSpan? cookingRequiredTime,
									IProductSize productSize,
									Guid copiedFromItemId,
									IEnumerable<int> serviceCheques )
			: base( id, guestId, cookingPlace, additionalCookingPlaces, cookingPlaceType, printTime, waiter, orderRank, deletionMethod )
		{
			if( serviceCheques == null )
			{
				throw new ArgumentNullException("serviceCheques");
			}

			if( serviceCheques.Any(i => i == null) )
			{
				throw new ArgumentException("Collection contains null elements", "serviceCheques");
			}

		    this.serveGroupNumber = serveGroupNumber;
			this.hasMix = hasMix;
			this.mixDeleted = mixDeleted;
			this.cookingStartTime = cookingStartTime;
			this.cookingFinishTime = cookingFinishTime;
            this.packedTime = packedTime;
			this.serveTime = serveTime;
			this.autoServicePrintDelayStart = autoServicePrintDelayStart;
			this.cookingStartedByWaiter = cookingStartedByWaiter;
			this.servedOrUnservedByUser = servedOrUnservedByUser;
			this.course = course;
			this.fastCode = fastCode;
		    // A null comment stays null; otherwise the field holds what Serializer.DeepClone
		    // returns, not the caller's reference.
		    this.comment = ( comment == null ) ? null : Serializer.DeepClone(comment);
			this.cookingRequiredTime = cookingRequiredTime;
			this.productSize = productSize;
			this.copiedFromItemId = copiedFromItemId;
			// Enumerates the sequence once into a new list, so later changes to the caller's
			// collection are not seen through ServiceCheques.
			this.serviceCheques = serviceCheques.ToList();

			// Must run after every field is assigned, because it reads the properties rather than
			// the constructor arguments.
			CheckInvariants();
		}

		#endregion

		#endregion

        #region Properties

        public int ServeGroupNumber
        {
            get
            {
                return serveGroupNumber;
            }
        }

		public bool HasMix
		{
			get
			{
				return hasMix;
			}
		}
            
        public bool MixDeleted
        {
            get
            {
                return mixDeleted;
            }
        }

		public DateTime? CookingStartTime
		{
			get
			{
				return cookingStartTime;
			}
		}
            
        public DateTime? CookingFinishTime
        {
            get
            {
                return cookingFinishTime;
            }
        }

        public DateTime? PackedTime
        {
            get
            {
                return packedTime;
            }
        }

		public DateTime? ServeTime
		{
			get
			{
				return serveTime;
			}
		}

        public DateTime? AutoServicePrintDelayStart
        {
            get
            {
                return autoServicePrintDelayStart;
            }
        }

		public bool CookingStartedByWaiter
		{
			get
			{
				return cookingStartedByWaiter;
			}
		}

		public bool ServedOrUnservedByUser
		{
			get
			{
				return servedOrUnservedByUser;
			}
		}

		public int Course
		{
			get
			{
				return course;
			}
		}

		public string FastCode
		{
			get
			{
				return fastCode;
			}
		}

		public IProductOrderItemComment Comment
		{
			get
			{
				return comment;
			}
		}

		public TimeSpan? CookingRequiredTime
		{
			get
			{
				return cookingRequiredTime;
			}
		}

		public IProductSize ProductSize
		{
			get
			{
				return productSize;
			}
		}

		public Guid CopiedFromItemId
		{
			get
			{
				return copiedFromItemId;
			}
		}

		public IReadOnlyList<int> ServiceCheques
		{
			get
			{
				return serviceCheques;
			}
		}

		#endregion

		#region Data

        private readonly int serveGroupNumber;
		[DontSerializeIfDefaultValue]
		private readonly bool hasMix;
		[DontSerializeIfDefaultValue]
		private readonly bool mixDeleted;
		private readonly DateTime? cookingStartTime;
		private readonly DateTime? cookingFinishTime;
        private readonly DateTime? packedTime;
		private readonly DateTime? serveTime;
        private readonly DateTime? autoServicePrintDelayStart;
		private readonly bool cookingStartedByWaiter;
		private readonly bool servedOrUnservedByUser;
		private readonly int course;
		private readonly string fastCode;
		[DefaultType(typeof(ProductOrderItemComment))]
		private readonly IProductOrderItemComment comment;
		private readonly TimeSpan? cookingRequiredTime;
		[DefaultType(typeof(ProductSize))]
		private readonly IProductSize productSize;
		[DontSerializeIfDefaultValue]
		private readonly Guid copiedFromItemId;
		/// <summary>
		/// The initializer keeps ServiceCheques non-null for instances built by the parameterless
		/// constructor.
		/// </summary>
		private readonly IReadOnlyList<int> serviceCheques = Array.Empty<int>();

		#endregion

		#region Methods

				#region Private methods

		/// <summary>
		/// Enforces a chain: a serve time needs a finish time, which in turn needs a start time,
		/// and the serve group must not be negative. For example, a set serveTime with a null
		/// cookingFinishTime throws ArgumentException even when cookingStartTime is set. Only the
		/// presence of the timestamps is checked, not their order.
		/// </summary>
		private void CheckInvariants()
		{
			if( CookingFinishTime != null )
			{
				if( CookingStartTime == null )
				{
					throw new ArgumentException("Cooking is finished, but hasn't been started.");
				}
			}
			if(ServeTime != null)
			{
				if( CookingFinishTime == null )
				{
					throw new ArgumentException("Order item is served, but it's cooking hasn't been finished.");
				}
			}
			// Zero is allowed, and the ArgumentOutOfRangeException carries the offending value.
			if( ServeGroupNumber < 0 )
			{
				throw new ArgumentOutOfRangeException("serveGroupNumber", ServeGroupNumber, "ServeGroupNumber must be nonnegative value.");
			}
		}

		#endregion

		#endregion
	}
}
