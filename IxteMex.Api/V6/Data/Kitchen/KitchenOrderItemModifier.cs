extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.V6.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMex.Api.V6.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V6.Data.Kitchen
{
    /// <summary>
    /// Modifier attached to a kitchen order item. It carries its own kitchen section and cooking
    /// stage times, so it can be tracked apart from its parent.
    /// </summary>
    [Serializable]
    internal sealed class KitchenOrderItemModifier : IxteMex.Api.Data.Entity, IKitchenOrderItemModifier, ISerializable
    {
        #region construction

        public KitchenOrderItemModifier(Guid id)
            : base(id)
        {
        }

        #endregion

        #region implementation of IKitchenOrderItemModifier

        public Decimal Amount { get; set; }

        /// <summary>
        /// When true, Amount is not tied to the parent item's amount.
        /// </summary>
        public Boolean AmountIndependentOfParentAmount { get; set; }

        public IProduct Product { get; set; }

        public IRestaurantSection Kitchen { get; set; }

        public Boolean Deleted { get; set; }

        public DateTime? EstimatedCookingBeginTime { get; set; }

        /// <summary>
        /// Stage times are nullable. A stage that has not begun stays null through a save and
        /// restore.
        /// </summary>
        public DateTime? Processing1BeginTime
        {
            get;
            set;
        }

        public DateTime? Processing2BeginTime { get; set; }

        public DateTime? Processing3BeginTime { get; set; }

        public DateTime? Processing4BeginTime { get; set; }

        public DateTime? ProcessingCompleteTime { get; set; }

        public DateTime? ServeTime { get; set; }

        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

        public TimeSpan? CookingTime { get; set; }

        public Boolean IsSeparate { get; set; }

        #endregion

        #region implementation of ISerializable

        /// <summary>
        /// Restores every field written by GetObjectData. A key missing from info throws
        /// SerializationException instead of falling back to a default.
        /// </summary>
        private KitchenOrderItemModifier(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
            AmountIndependentOfParentAmount = (Boolean)info.GetValue("AmountIndependentOfParentAmount", typeof(Boolean));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
            EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
            Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
            Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
            Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
            Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
            ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
            ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
            ProcessingStatus = (KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
            CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
            IsSeparate = (Boolean)info.GetValue("IsSeparate", typeof(Boolean));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Each key here has a matching read in the private constructor. Keep both lists in
            // step when adding a field.
            info.AddValue("Id", Id);
            info.AddValue("Amount", Amount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("Kitchen", Kitchen);
            info.AddValue("Deleted", Deleted);
            info.AddValue("EstimatedCookingBeginTime", EstimatedCookingBeginTime);
            info.AddValue("Processing1BeginTime", Processing1BeginTime);
            info.AddValue("Processing2BeginTime", Processing2BeginTime);
            info.AddValue("Processing3BeginTime", Processing3BeginTime);
            info.AddValue("Processing4BeginTime", Processing4BeginTime);
            info.AddValue("ProcessingCompleteTime", ProcessingCompleteTime);
            info.AddValue("ServeTime", ServeTime);
            info.AddValue("ProcessingStatus", ProcessingStatus);
            info.AddValue("CookingTime", CookingTime);
            info.AddValue("IsSeparate", IsSeparate);
        }
        #endregion
    }
}
