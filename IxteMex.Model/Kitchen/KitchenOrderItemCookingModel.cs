namespace IxteMex.Model.Kitchen
{
    using System;
    using System.Collections.Generic;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Kitchen;
    using Brarovo.Framework.Src;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;

    /// <summary>
    /// Base of a cooked dish on the kitchen screen (a product or a compound): print time, serve
    /// group, portion, combo and fast code come from the server item, and the dish comment is kept
    /// as a comment model.
    /// </summary>
    internal abstract class KitchenOrderItemCookingModel : KitchenOrderItemModel, IKitchenOrderItemCookingModel
    {
        private KitchenOrderItemProductCommentModel comment;

        protected KitchenOrderItemCookingModel(IKitchenOrderCookingItem orderItem, IKitchenOrderModel order)
            : base(orderItem, order)
        {
        }

        private IKitchenOrderCookingItem CookingItem => (IKitchenOrderCookingItem)KitchenOrderItem;

        public abstract IEnumerable<IKitchenOrderItemModifierModel> Modifiers { get; }

        /// <summary>
        /// Null while the dish never had a comment; a comment removed later stays as a deleted model.
        /// </summary>
        public IKitchenOrderItemProductCommentModel Comment => comment;

        public int OrderRank => CookingItem.OrderRank;

        public override DateTime PrintTime => CookingItem.PrintTime;

        public override bool IsSeparate => CookingItem.IsSeparate;

        public override IProductSize ProductSize => CookingItem.ProductSize;

        public override int ServeGroupNumber => CookingItem.ServeGroupNumber;

        public DateTime? CookingCompleteTimeByCourse => CookingItem.CookingCompleteTimeByCourse;

        /// <summary>
        /// A dish whose cooking has not started on the kitchen is only printed.
        /// </summary>
        public override bool PrintedOnly => !CookingItem.IsCookingStarted;

        public override TimeSpan GetCookingTime(bool isTimePeak) => CookingItem.GetCookingTime(isTimePeak);

        /// <summary>
        /// Applies the server item with its own course, then its combo, fast code and comment.
        /// </summary>
        protected void Update(IKitchenOrderCookingItem item, ProductProcessingStatus processingStatus,
            IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now)
        {
            Update(item, processingStatus, changesCollector, now, item.Course);
            ComboInfo = item.ComboInfo;
            FastCode = item.FastCode;

            if (comment == null)
            {
                if (item.Comment == null)
                    return;
                comment = AddDisposable(new KitchenOrderItemProductCommentModel(this));
            }
            comment.Update(item.Comment, changesCollector);
        }
    }
}
