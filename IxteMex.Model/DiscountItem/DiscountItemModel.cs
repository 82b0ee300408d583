/*
 * Wraps one applied discount, surcharge or token into an immutable model. The constructor checks
 * the item, takes its display name and sum, inverts the sign and derives a percent against the
 * order entries sum. The flags are passed in by the caller and stored as given. ToActionLogString
 * formats the main values for the action log and the debugger display.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;

namespace IxteMex.Model.DiscountItem
{
    /// <summary>
    /// Данные о скидке\наценке/жетоне
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToActionLogString()}")]
    sealed class DiscountItemModel
        : ModelBase<DiscountItemModel>, IDiscountItemModel
    {
        /// <summary>
        /// Скидка
        /// </summary>
        public IAppliedDiscountItem AppliedDiscountItem { get; }

        /// <summary>
        /// Id гостя по заказу
        /// </summary>
        public Guid? CustomerId { get; }

        /// <summary>
        /// Название скидки
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Сумма скидки
        /// </summary>
        public decimal DiscountSum { get; }

        /// <summary>
        /// Процент скидки
        /// </summary>
        public decimal DiscountPercent { get; }

        public bool IsActive { get; }

        public string OwnerInformation { get; }

        /// <summary>
        /// True only when the discount is a simple discount that has an explicit list of applicable
        /// entry ids; any other discount type or a null list gives false.
        /// </summary>
        public bool IsSelectivelyApplied =>
            (AppliedDiscountItem.Discount as ISimpleDiscountItem)?.ApplicableEntryIds != null;

        public bool CanDelete { get; }

        public bool IsReadOnly { get; }

        public DiscountItemModel(
            IAppliedDiscountItem appliedDiscountItem,
            Guid? customerId,
            decimal orderEntriesSum,
            string ownerInformation,
            bool isActive,
            bool isReadOnly,
            bool canDelete,
            decimal? guestSum)
        {            
            if (appliedDiscountItem == null)
            {
                throw new ArgumentNullException(nameof(appliedDiscountItem));
            }

            CustomerId = customerId;
            AppliedDiscountItem = appliedDiscountItem;
            Name = appliedDiscountItem.GetDiscountDisplayName();
            // A supplied guest sum replaces the item's own sum. Either way the sign is inverted,
            // so a value of 50 is stored as -50.
            DiscountSum = (guestSum ?? appliedDiscountItem.GetDiscountSum()) * (-1);
            // Uses the already negated DiscountSum, so this line must stay after the sign
            // inversion.
            DiscountPercent = DiscountHelper.CalculateDiscountPercent(orderEntriesSum, DiscountSum, true);
            OwnerInformation = ownerInformation;
            IsActive = isActive;
            CanDelete = canDelete;
            IsReadOnly = isReadOnly;
        }

        #region ActionLog

        /// <summary>
        /// Joins name, sum, percent and state with slashes, e.g. a sum of -50 appears as "-50".
        /// </summary>
        public string ToActionLogString() =>
            $@"{Name} / {DiscountSum} / {DiscountPercent}% / {(IsActive ? "active" : "inactive")}";
        
        #endregion
    }
}
