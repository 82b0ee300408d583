/*
 * A single kitchen order item as the kitchen screen sees it: its processing status and deletion
 * state, the kitchen section and order it belongs to, its course and serve group, per-stage
 * timestamps and revision. It also gives the cooking time for peak or normal periods, and preview
 * updates of the status and of the adjacent-section flag.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;
using Brarovo.Framework.Src;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Элемент позиции заказа.
	/// </summary>
	public interface IKitchenOrderItemModel : ICookingUnit, IDisposable, IActionLogDisplayable
	{
		KitchenProductStatus Status { get; }
		bool Deleted { get; }
		ProductProcessingStatus ProcessingStatus { get; }
		ISectionModel Kitchen { get; }
		bool IsFromAdjacentSection { get; }
		Guid Id { get; }
		IKitchenOrderModel Order { get; }
		DateTime PrintTime { get; }
		DateTime? EstimatedCookingBeginTime { get; }
		int Course { get; }
		int ServeGroupNumber { get; }
		bool PrintedOnly { get; }
		bool IsSeparate { get; }
		int Revision { get; }
		/// <summary>
		/// One start time for each of the four processing stages; each can be null.
		/// </summary>
		DateTime? Processing1BeginTime { get; }
		DateTime? Processing2BeginTime { get; }
		DateTime? Processing3BeginTime { get; }
		DateTime? Processing4BeginTime { get; }
		DateTime? ProcessingCompletedTime { get; }
		DateTime? ServeTime { get; }
		DateTime? DeleteTime { get; }
		TimeStamp LastStatusUpdateTick { get; }
		IKitchenOrderItem KitchenOrderItem { get; }
		IProductSize ProductSize { get; }

		/// <summary>
		/// The cooking time depends on whether the current time counts as a peak.
		/// </summary>
		TimeSpan GetCookingTime(bool isTimePeak);

		/// <summary>
		/// Takes the new status, an optional revision, every stage time and the current tick in one
		/// call.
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

		void UpdateAdjacentFlag(bool newVal);

		string ToLogString();
	}
}
