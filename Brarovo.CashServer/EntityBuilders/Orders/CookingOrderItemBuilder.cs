/*
 * Holds the editable cooking state of an order item on top of RootOrderItemBuilder: serve group,
 * course, mix flags, cooking and serving timestamps, comment, size and service cheque numbers.
 * Each property setter ignores a value equal to the current one. Otherwise it stores the value and
 * calls Invalidate, which concrete subclasses implement. The constructors and Update copy a source
 * ICookingOrderItem straight into the fields, bypassing the setters. Subclasses build the
 * immutable result in ToCookingOrderItem, and ToRootOrderItem always returns that result.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.CashServer.EntityBuilders.Orders {
    public abstract class CookingOrderItemBuilder : RootOrderItemBuilder, ICookingOrderItemBuilder {
        /// <summary>
        /// Left abstract so each concrete builder decides how a change is passed on; every setter
        /// below calls it after storing a new value.
        /// </summary>
        public abstract override void Invalidate();

        /// <summary>
        /// Builds the immutable item from the current field values; ToRootOrderItem returns
        /// whatever this produces.
        /// </summary>
        public abstract ICookingOrderItem ToCookingOrderItem();

        /// <summary>
        /// Exposes the editable list as read-only for the interface; the cast succeeds only while
        /// the list's runtime type also implements IReadOnlyList&lt;int&gt;, otherwise it throws
        /// InvalidCastException.
        /// </summary>
        IReadOnlyList<int> ICookingOrderItem.ServiceCheques {
            get { return (IReadOnlyList<int>)ServiceCheques; }
        }

        public int ServeGroupNumber {
            get {
                return serveGroupNumber;
            }
            set {
                // Equal values are ignored so repeated assignments don't call Invalidate; every
                // setter in this class follows the same compare, store, invalidate pattern.
                if( serveGroupNumber == value ) {
                    return;
                }
                serveGroupNumber = value;
                Invalidate();
            }
        }
        private int serveGroupNumber;

        public bool HasMix {
            get {
                return hasMix;
            }
            set {
                if( hasMix == value ) {
                    return;
                }
                hasMix = value;
                Invalidate();
            }
        }
        private bool hasMix;

        public bool MixDeleted {
            get {
                return mixDeleted;
            }
            set {
                if( mixDeleted == value ) {
                    return;
                }
                mixDeleted = value;
                Invalidate();
            }
        }
        private bool mixDeleted;

        public DateTime? CookingStartTime {
            get {
                return cookingStartTime;
            }
            set {
                // Lifted equality on nullable DateTime: two nulls are equal, so assigning null
                // when already null does nothing, while null against a value counts as a change.
                if( cookingStartTime == value ) {
                    return;
                }
                cookingStartTime = value;
                Invalidate();
            }
        }
        private DateTime? cookingStartTime;

        public DateTime? CookingFinishTime {
            get {
                return cookingFinishTime;
            }
            set {
                if( cookingFinishTime == value ) {
                    return;
                }
                cookingFinishTime = value;
                Invalidate();
            }
        }
        private DateTime? cookingFinishTime;

        public DateTime? PackedTime {
            get {
                return packedTime;
            }
            set {
                if( packedTime == value ) {
                    return;
                }
                packedTime = value;
                Invalidate();
            }
        }
        private DateTime? packedTime;

        public DateTime? ServeTime {
            get {
                return serveTime;
            }
            set {
                if( serveTime == value ) {
                    return;
                }
                serveTime = value;
                Invalidate();
            }
        }
        private DateTime? serveTime;

        public DateTime? AutoServicePrintDelayStart {
            get {
                return autoServicePrintDelayStart;
            }
            set {
                if( autoServicePrintDelayStart == value ) {
                    return;
                }
                autoServicePrintDelayStart = value;
                Invalidate();
            }
        }
        private DateTime? autoServicePrintDelayStart;

        public bool CookingStartedByWaiter {
            get {
                return cookingStartedByWaiter;
            }
            set {
                if( cookingStartedByWaiter == value ) {
                    return;
                }
                cookingStartedByWaiter = value;
                Invalidate();
            }
        }
        private bool cookingStartedByWaiter;

        public bool ServedOrUnservedByUser {
            get {
                return servedOrUnservedByUser;
            }
            set {
                if( servedOrUnservedByUser == value ) {
                    return;
                }
                servedOrUnservedByUser = value;
                Invalidate();
            }
        }
        private bool servedOrUnservedByUser;

        public int Course {
            get {
                return course;
            }
            set {
                if(course == value) {
                    return;
                }
                course = value;
                Invalidate();
            }
        }
        private int course;

        public string FastCode {
            get {
                return fastCode;
            }
            set {
                // String equality compares contents, so assigning an equal string that is a
                // different instance does not invalidate.
                if( fastCode == value ) {
                    return;
                }
                fastCode = value;
                Invalidate();
            }
        }
        private string fastCode;

        public IProductOrderItemComment Comment {
            get {
                return comment;
            }
            set {
                // The property type is an interface, so == compares references: a different object
                // with identical content still counts as a change and invalidates.
                if( comment == value ) {
                    return;
                }
                comment = value;
                Invalidate();
            }
        }
        private IProductOrderItemComment comment;

        public TimeSpan? CookingRequiredTime {
            get {
                return cookingRequiredTime;
            }
            set {
                if( cookingRequiredTime == value ) {
                    return;
                }
                cookingRequiredTime = value;
                Invalidate();
            }
        }
        private TimeSpan? cookingRequiredTime;

        public IProductSize ProductSize {
            get {
                return productSize;
            }
            set {
                // Also a reference comparison, as for Comment.
                if( productSize == value ) {
                    return;
                }
                productSize = value;
                Invalidate();
            }
        }
        private IProductSize productSize;

        public Guid CopiedFromItemId {
            get {
                return copiedFromItemId;
            }
            set {
                if( copiedFromItemId == value ) {
                    return;
                }
                copiedFromItemId = value;
                Invalidate();
            }
        }
        private Guid copiedFromItemId;

        /// <summary>
        /// No setter: the list instance is fixed at construction and callers change its contents in
        /// place, which does not pass through the equality check the other setters use.
        /// </summary>
        public IList<int> ServiceCheques {
            get { return serviceCheques; }
        }
        private readonly IList<int> serviceCheques;

        /// <summary>
        /// New item with defaults: course starts at 1, fast code is empty rather than null, every
        /// other field has its type's default (0, false, null or Guid.Empty) and the cheque list is
        /// empty.
        /// </summary>
        public CookingOrderItemBuilder( Guid id ) : base( id ) {
            course = 1;
            fastCode = string.Empty;
            serviceCheques = new NotifyChangesList<int>( this, initializeChildren: false );
        }

        /// <summary>
        /// Copies a source item; the base constructor receives the argument before this null check
        /// runs. Values go straight to the fields, so no Invalidate is called during construction.
        /// </summary>
        public CookingOrderItemBuilder( ICookingOrderItem cookingOrderItem ) : base( cookingOrderItem ) {
            if( cookingOrderItem == null ) {
                throw new ArgumentNullException( nameof(cookingOrderItem) );
            }
            serveGroupNumber = cookingOrderItem.ServeGroupNumber;
            hasMix = cookingOrderItem.HasMix;
            mixDeleted = cookingOrderItem.MixDeleted;
            cookingStartTime = cookingOrderItem.CookingStartTime;
            cookingFinishTime = cookingOrderItem.CookingFinishTime;
            packedTime = cookingOrderItem.PackedTime;
            serveTime = cookingOrderItem.ServeTime;
            autoServicePrintDelayStart = cookingOrderItem.AutoServicePrintDelayStart;
            cookingStartedByWaiter = cookingOrderItem.CookingStartedByWaiter;
            servedOrUnservedByUser = cookingOrderItem.ServedOrUnservedByUser;
            course = cookingOrderItem.Course;
            fastCode = cookingOrderItem.FastCode;
            cookingRequiredTime = cookingOrderItem.CookingRequiredTime;
            productSize = cookingOrderItem.ProductSize;
            copiedFromItemId = cookingOrderItem.CopiedFromItemId;
            // The cheque numbers go into a new list built from the source's numbers rather than
            // the source's own list object.
            serviceCheques = new NotifyChangesList<int>( this, cookingOrderItem.ServiceCheques, initializeChildren: false );
            // The comment is deep-cloned so edits to it through this builder can't reach the
            // source item; ProductSize above, by contrast, is assigned by reference.
            comment = cookingOrderItem.Comment == null ? null : Serializer.DeepClone( cookingOrderItem.Comment );
        }

        /// <summary>
        /// Same copy as the constructor above, except the explicit id is passed to the base
        /// constructor together with the source.
        /// </summary>
        public CookingOrderItemBuilder( Guid id, ICookingOrderItem cookingOrderItem ) : base( id, cookingOrderItem ) {
            if( cookingOrderItem == null ) {
                throw new ArgumentNullException( nameof(cookingOrderItem) );
            }
            serveGroupNumber = cookingOrderItem.ServeGroupNumber;
            hasMix = cookingOrderItem.HasMix;
            mixDeleted = cookingOrderItem.MixDeleted;
            cookingStartTime = cookingOrderItem.CookingStartTime;
            cookingFinishTime = cookingOrderItem.CookingFinishTime;
            packedTime = cookingOrderItem.PackedTime;
            serveTime = cookingOrderItem.ServeTime;
            autoServicePrintDelayStart = cookingOrderItem.AutoServicePrintDelayStart;
            cookingStartedByWaiter = cookingOrderItem.CookingStartedByWaiter;
            servedOrUnservedByUser = cookingOrderItem.ServedOrUnservedByUser;
            course = cookingOrderItem.Course;
            fastCode = cookingOrderItem.FastCode;
            cookingRequiredTime = cookingOrderItem.CookingRequiredTime;
            productSize = cookingOrderItem.ProductSize;
            copiedFromItemId = cookingOrderItem.CopiedFromItemId;
            serviceCheques = new NotifyChangesList<int>( this, cookingOrderItem.ServiceCheques, initializeChildren: false );
            comment = cookingOrderItem.Comment == null ? null : Serializer.DeepClone( cookingOrderItem.Comment );
        }

        /// <summary>
        /// Overwrites this builder's state from another item in place; the argument must actually
        /// be an ICookingOrderItem, or the cast below throws InvalidCastException after base.Update
        /// has already run.
        /// </summary>
        public override void Update( IRootOrderItem rootOrderItem ) {
            if( rootOrderItem == null ) {
                throw new ArgumentNullException( nameof(rootOrderItem) );
            }
            base.Update( rootOrderItem );
            ICookingOrderItem cookingOrderItem = (ICookingOrderItem)rootOrderItem;
            // Fields are assigned directly, so these lines make no Invalidate call of their own.
            serveGroupNumber = cookingOrderItem.ServeGroupNumber;
            hasMix = cookingOrderItem.HasMix;
            mixDeleted = cookingOrderItem.MixDeleted;
            cookingStartTime = cookingOrderItem.CookingStartTime;
            cookingFinishTime = cookingOrderItem.CookingFinishTime;
            packedTime = cookingOrderItem.PackedTime;
            serveTime = cookingOrderItem.ServeTime;
            autoServicePrintDelayStart = cookingOrderItem.AutoServicePrintDelayStart;
            cookingStartedByWaiter = cookingOrderItem.CookingStartedByWaiter;
            servedOrUnservedByUser = cookingOrderItem.ServedOrUnservedByUser;
            course = cookingOrderItem.Course;
            fastCode = cookingOrderItem.FastCode;
            cookingRequiredTime = cookingOrderItem.CookingRequiredTime;
            productSize = cookingOrderItem.ProductSize;
            copiedFromItemId = cookingOrderItem.CopiedFromItemId;
            // The readonly list can't be replaced, so the source's numbers are applied to the
            // existing instance through Set.
            ServiceCheques.Set( cookingOrderItem.ServiceCheques );
            // Cloned as in the constructors; a null source comment clears the builder's comment.
            comment = cookingOrderItem.Comment == null ? null : Serializer.DeepClone( cookingOrderItem.Comment );
        }

        /// <summary>
        /// Sealed so subclasses can't change this path; the root conversion always yields the
        /// cooking item from ToCookingOrderItem.
        /// </summary>
        public sealed override IRootOrderItem ToRootOrderItem() {
            return ToCookingOrderItem();
        }
    }
}
