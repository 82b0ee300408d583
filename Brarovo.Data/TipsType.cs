using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Ярлык по типу чаевых.
    /// </summary>
    [RootEntity]
    [DataClass("TipsType")]
    public class TipsType : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// All three sets stay null until they are assigned, so callers must check for null before
        /// enumerating them.
        /// </summary>
        private HashSet<DepartmentEntity> allowedDepartments;
        private HashSet<OrderServiceType> orderServiceTypes;
        /// <summary>
        /// A HashSet relies on the element type's equality, and TipsPaymentInfo overrides neither
        /// Equals nor GetHashCode here, so two instances with the same values both remain in the
        /// set.
        /// </summary>
        private HashSet<TipsPaymentInfo> tipsPaymentInfos;

#pragma warning disable DF0025
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public TipsType() : base()
#pragma warning restore DF0025
        {
        }

        public TipsType(System.Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Подразделения, где можно использовать данный ярлык по типу чаевых.
        /// </summary>
        public HashSet<DepartmentEntity> AllowedDepartments
        {
            get { return allowedDepartments; }
            // The setter stores the caller's set by reference, so later changes made to that set
            // show through this property.
            set { allowedDepartments = value; }
        }

        /// <summary>
        /// Типы счетов на которых можно использовать данный ярлык по типу чаевых.
        /// </summary>
        public HashSet<OrderServiceType> OrderServiceTypes
        {
            get { return orderServiceTypes; }
            set { orderServiceTypes = value; }
        }

        /// <summary>
        /// Информация по типам оплаты для данного типа чаевых.
        /// </summary>
        public HashSet<TipsPaymentInfo> TipsPaymentInfos
        {
            get { return tipsPaymentInfos; }
            set { tipsPaymentInfos = value; }
        }
    }

}
