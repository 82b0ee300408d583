/*
 * Describes one kitchen order item as the kitchen screen sees it. It exposes identity, the owning
 * order, status and processing status, a revision number, timestamps for each processing stage,
 * serving and deletion, and course, combo and section data. UpdateStatusPreview and
 * UpdateAdjacentFlag change the item in place before any confirmed update arrives. GetCookingTime
 * gives the cooking time for normal or peak periods. The model is IDisposable and can be logged
 * through ToLogString.
 */
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Options;
using Brarovo.Framework.Src;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderItemModel : ICookingUnit, IDisposable, IActionLogDisplayable
    {
        Guid Id { get; }

        IKitchenOrderModel Order { get; }

        KitchenProductStatus Status { get; }

        /// <summary>
        /// Deleted items stay reachable as models; IAllKitchenProductsModel.IsShowDeletedProducts
        /// decides whether screens show them.
        /// </summary>
        bool Deleted { get; }

        DateTime PrintTime { get; }

        DateTime? EstimatedCookingBeginTime { get; }

        ProductProcessingStatus ProcessingStatus { get; }

        int ServeGroupNumber { get; }

        ISectionModel Kitchen { get; }

        bool PrintedOnly { get; }

        bool IsSeparate { get; }

        bool IsFromAdjacentSection { get; }

        /// <summary>
        /// A version counter for the item; the preview update methods take a new revision together
        /// with the new values.
        /// </summary>
        int Revision { get; }
        
        /// <summary>
        /// The four processing-stage start times, completion, serve and delete times are each
        /// nullable, so a stage not reached yet has no time.
        /// </summary>
        DateTime? Processing1BeginTime { get; }
        
        DateTime? Processing2BeginTime { get; }
        
        DateTime? Processing3BeginTime { get; }

        DateTime? Processing4BeginTime { get; }
        
        DateTime? ProcessingCompletedTime { get; }
        
        DateTime? ServeTime { get; }

        DateTime? DeleteTime { get; }

        /// <summary>
        /// A TimeStamp rather than a DateTime, matching the TimeStamp passed as the last argument
        /// to UpdateStatusPreview.
        /// </summary>
        TimeStamp LastStatusUpdateTick { get; }

        int Course { get; }

        IKitchenOrderCombo ComboInfo { get; }

        /// <summary>
        /// The result depends on the flag, so callers pass whether a peak period is in effect, such
        /// as IAllKitchenProductsModel.IsTimePeakNow.
        /// </summary>
        TimeSpan GetCookingTime(bool isTimePeak);

        IKitchenOrderItem KitchenOrderItem { get; }

        IProductSize ProductSize { get; }

        /// <summary>
        /// Applies a new status and stage times to the model before confirmation; a null revision
        /// and null times mean no value is supplied for them, and the last argument is the current
        /// tick.
        /// </summary>
        void UpdateStatusPreview(
            ProductProcessingStatus newStatus,
            int? newRevision,
            DateTime? processing1BeginTime,
            DateTime? processing2BeginTime,
            DateTime? processing3BeginTime,
            DateTime? processing4BeginTime,
            DateTime? processingCompletedTime,
            DateTime? serveTime,
            TimeStamp now);
        
        /// <summary>
        /// The only setter-like hook for IsFromAdjacentSection, which is otherwise read-only.
        /// </summary>
        void UpdateAdjacentFlag(bool newVal);

        string FastCode { get; }

        string ToLogString();
    }
}
