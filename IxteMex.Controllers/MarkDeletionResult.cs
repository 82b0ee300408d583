using System;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Common.Ui;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Localization.Resources;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Результат операции удаления марок
    /// </summary>
    public sealed class MarkDeletionResult
    {
        public MarkDeletionStatus Status { get; }
        public int DeletedMarksCount { get; }
        public IOrderItemModel AffectedItem { get; }
        public string ErrorMessage { get; }
        public IDishOrderEntryBuilder PendingDishEntry { get; }
        public string[ ] PendingMarkCodes { get; }

        /// <summary>
        /// Canceled and Failed are the only statuses that count as unsuccessful; zero deleted marks
        /// still counts as success.
        /// </summary>
        public bool Success => Status.In(MarkDeletionStatus.NoMarksToDelete, MarkDeletionStatus.DeletedAllMarks, MarkDeletionStatus.PartiallyDeleted);

        private MarkDeletionResult(MarkDeletionStatus status, int deletedMarksCount, IOrderItemModel affectedItem, string errorMessage = null, IDishOrderEntryBuilder pendingDishEntry = null, string[ ] pendingMarkCodes = null)
        {
            // A count of zero is allowed here because NoMarksToDelete, Canceled and Failed all
            // pass zero.
            if (deletedMarksCount < 0)
                throw new ArgumentOutOfRangeException(nameof(deletedMarksCount));

            Status = status;
            DeletedMarksCount = deletedMarksCount;
            AffectedItem = affectedItem;
            ErrorMessage = errorMessage;
            PendingDishEntry = pendingDishEntry;
            PendingMarkCodes = pendingMarkCodes;
        }

        /// <summary>
        /// Создать результат операции удаления марок, когда в этот Item не было марок.
        /// </summary>
        public static MarkDeletionResult NoMarksToDelete()
        {
            return new MarkDeletionResult(MarkDeletionStatus.NoMarksToDelete, 0, null);
        }

        /// <summary>
        /// Создать результат операции удаления марок, когда в этот Item все марки были удалены.
        /// </summary>
        /// <param name="deletedMarksCount">Количество удаленных марок</param>
        /// <param name="pendingDishEntry">Если не null, происходит де-агрегация, и надо продолжить продажу на этом билдере.</param>
        /// <param name="pendingMarkCodes">Если не null, при де-агрегации нужно подождать получения этих кодов марок перед продолжением продажи.</param>
        public static MarkDeletionResult Deleted(int deletedMarksCount, IDishOrderEntryBuilder pendingDishEntry = null, string[ ] pendingMarkCodes = null)
        {
            // This factory requires at least one mark; use NoMarksToDelete when there was nothing
            // to delete.
            if (deletedMarksCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(deletedMarksCount), "Must delete at least one mark");

            return new MarkDeletionResult(MarkDeletionStatus.DeletedAllMarks, deletedMarksCount, null, null, pendingDishEntry, pendingMarkCodes);
        }

        /// <summary>
        /// Создать результат операции удаления марок, когда в этот Item удалены не все марки.
        /// </summary>
        /// <param name="deletedMarksCount">Количество удаленных марок</param>
        /// <param name="item">Item, из которого удалялись марки</param>
        /// <param name="pendingDishEntry">Если не null, происходит де-агрегация, и надо продолжить продажу на этом билдере.</param>
        /// <param name="pendingMarkCodes">Если не null, при де-агрегации нужно подождать получения этих кодов марок перед продолжением продажи.</param>
        public static MarkDeletionResult PartiallyDeleted(int deletedMarksCount, IOrderItemModel item, IDishOrderEntryBuilder pendingDishEntry = null, string[ ] pendingMarkCodes = null)
        {
            // Unlike Deleted, this keeps the affected item, because it stays in the order with its
            // remaining marks.
            if (deletedMarksCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(deletedMarksCount));

            if (item == null)
                throw new ArgumentNullException(nameof(item));

            return new MarkDeletionResult(MarkDeletionStatus.PartiallyDeleted, deletedMarksCount, item, null, pendingDishEntry, pendingMarkCodes);
        }

        /// <summary>
        /// Создать результат операции удаления марок, когда удаление было отменено.
        /// </summary>
        public static MarkDeletionResult Canceled()
        {
            return new MarkDeletionResult(MarkDeletionStatus.Canceled, 0, null);
        }

        /// <summary>
        /// Создать результат операции удаления марок, когда удаление закончилось с ошибкой.
        /// </summary>
        public static MarkDeletionResult Failed(string errorMessage)
        {
            // An empty or blank message is refused, so a failed result always carries readable
            // text.
            if (string.IsNullOrWhiteSpace(errorMessage))
                throw new ArgumentException("Error message is required", nameof(errorMessage));

            return new MarkDeletionResult(MarkDeletionStatus.Failed, 0, null, errorMessage);
        }
    }
}
