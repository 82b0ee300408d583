/*
 * Serves as the abstract base for top-level order items. It stores the guest id, the cooking place
 * and its type, any additional cooking places, the print time, the waiter, the order rank and the
 * deletion method. Equality and hashing depend only on the entity Id, so two instances with the
 * same Id are equal even when their other fields differ. The protected constructor passes the id
 * to Entity, requires a cooking place and a cooking place type, assigns the fields, and then
 * rejects an empty guest id.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Data.Orders {

	[CashServerDataClass]
	public abstract class RootOrderItem : Entity, IRootOrderItem {
		private readonly Guid guestId;

        [DefaultType( typeof ( RestaurantSection ) )]
        private readonly IRestaurantSection cookingPlace;
        
        /// <summary>
        /// Not checked by the constructor, so it may be null and it is stored by reference.
        /// </summary>
        [DefaultCollectionItemType( typeof ( RestaurantSection ) )]
        private readonly IReadOnlyList<IRestaurantSection> additionalCookingPlaces;
        
        [DefaultType( typeof ( CookingPlaceType ) )]
        private readonly ICookingPlaceType cookingPlaceType;

		private readonly DateTime? printTime;

        [DefaultType( typeof ( User ) )]
        private readonly IUser waiter;

		private readonly int orderRank;

		// null means not deleted
        private readonly IOrderDeletionMethod deletionMethod;
        
        /// <summary>
        /// Hashes the Id alone, which keeps hashing consistent with Equals below.
        /// </summary>
        public override int GetHashCode() {
			return Id.GetHashCode();
		}

		/// <summary>
		/// Compares Ids against any IEntity, not only against RootOrderItem. An object of another
		/// entity type with the same Id therefore counts as equal. A null or non-entity object
		/// returns false.
		/// </summary>
		public override bool Equals(object obj) {
			IEntity id = obj as IEntity;
			if (id != null)
				return Id.Equals(id.Id);
			return false;
		}

		public Guid GuestId => guestId;

        public IRestaurantSection CookingPlace => cookingPlace;

        public IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces => additionalCookingPlaces;

        public ICookingPlaceType CookingPlaceType => cookingPlaceType;

        public DateTime? PrintTime => printTime;

        public IUser Waiter => waiter;

		public int OrderRank => orderRank;

        public IOrderDeletionMethod DeletionMethod => deletionMethod;

		/// <summary>
		/// Constructor required for data serialization and deserialization.
		/// </summary>
		protected RootOrderItem() {
		}

		/// <summary>
		/// <see cref="IRootOrderItem.PrintTime"/> can be null on deserialization. 
		/// </summary>
		protected RootOrderItem(Guid id, Guid guestId, IRestaurantSection cookingPlace,
            IReadOnlyList<IRestaurantSection> additionalCookingPlaces, ICookingPlaceType cookingPlaceType, DateTime? printTime, IUser waiter, int orderRank, IOrderDeletionMethod deletionMethod)
			: base(id) {
			// Cooking place and type are mandatory, while waiter, print time and deletion method
			// may be null.
			if (cookingPlace == null) {
				throw new ArgumentNullException(nameof(cookingPlace));
			}
			if (cookingPlaceType == null) {
				throw new ArgumentNullException(nameof(cookingPlaceType));
			}

            this.guestId = guestId;
			this.cookingPlace = cookingPlace;
            this.additionalCookingPlaces = additionalCookingPlaces;
			this.cookingPlaceType = cookingPlaceType;
			this.printTime = printTime;
			this.waiter = waiter;
			this.orderRank = orderRank;
			this.deletionMethod = deletionMethod;
			// Runs after the assignments because it reads the GuestId property rather than the
			// parameter. Instances made by the parameterless constructor skip it.
			CheckInvariants();
		}

		private void CheckInvariants() {
            // For example, Guid.Empty as the guest id throws here, so every item built through
            // this constructor belongs to a non-empty guest id.
            if (GuestId == Guid.Empty) {
                throw new ArgumentException( "Guest id is empty.", nameof (GuestId) );
            }
		}
	}
}
