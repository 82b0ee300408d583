using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Хранит информацию о резерве или банкете.
	/// </summary>
	public interface IReserveModel : IDisposable, ILockable, IEntity, IWithId<Guid>, ICustomerBaseInfoModel
	{
		/// <summary>
		/// Activity type as free text; no set of allowed values is fixed here.
		/// </summary>
		string ActivityType { get; set; }

		ReserveCancelCause CancelCause { get; set; }

		string Comments { get; set; }

		/// <summary>
		/// Planned start of the reserve; Duration is counted from this moment.
		/// </summary>
		DateTime DateTime { get; set; }

		TimeSpan Duration { get; set; }

		/// <summary>
		/// Фактическое время прихода гостей
		/// </summary>
		DateTime? GuestComingTime { get; set; }

		int GuestCount { get; set; }

		/// <summary>
		/// Фактическое время ухода гостей
		/// </summary>
		DateTime? GuestGoOutTime { get; set; }

		/// <summary>
		/// Read-only and derived, so it is recomputed rather than assigned.
		/// </summary>
		bool IsGuestLate { get; }

		bool IsValidTables { get; }

		int Number { get; set; }

		/// <summary>
		/// Derived from Order; set Order instead of trying to set this flag.
		/// </summary>
		bool HasOrder { get; }

		IOpenedOrderInfoModel Order { get; set; }

		ReserveStatus Status { get; set; }

		bool ShouldRemind { get; set; }

		/// <summary>
		/// Drives the colour, size and visibility of the reminder note.
		/// </summary>
		ReserveTimeStatus TimeStatus { get; }

		bool TrackIntersection { get; set; }

		ReserveType Type { get; set; }

		bool CanDelete { get; }

		bool CorruptedByCashCleaning { get; }

		/// <summary>
		/// Describes the existing reserve that overlaps this one; compare with TrackIntersection.
		/// </summary>
		IReservesIntersectionInfoModel IntersectionInfo { get; }

		TimeSpan LateLength { get; }

		string LateLengthString { get; }

		string ReserveTypeStatusString { get; }

		DateTime LastModified  { get; }

		string ClientStringView { get; }

		string StatusMainStringView { get; }

		string StatusAdditionalStringView { get; }

		bool ShowAdditionalStatusInfo { get; }

		ITableModel BusyTable { get; }

		/// <summary>
		/// Observable set of the reserved tables; IsValidTables reports whether the selection is
		/// acceptable.
		/// </summary>
		EntityObservableSet<ITableModel> Tables { get; }

		IReserveEntity BaseReserve { get; }

		bool RemindTimeComes { get; }

		/// <summary>
		/// Зафиксировать время приход гостей (вызывается при открытии счета)
		/// </summary>
		void GuestCame();
		/// <summary>
		/// Takes an order and a lock token, so callers must hold the lock before converting.
		/// </summary>
		void CancelBanquetStart();
		void ConvertToBanquet(IOrderModel order, ILockedObjectsToken token);
		void Delete(ReserveCancelCause cause);
		void SetModifiedBy(IUser user, DateTime date);
		/// <summary>
		/// Requires a lock token, like ConvertToBanquet, so the reserve must be locked before
		/// saving.
		/// </summary>
		void SaveChanges(ILockedObjectsToken token);
		/// <summary>
		/// Maps each product to its main cooking place and an ordered list of extra cooking places.
		/// </summary>
		Dictionary<IProduct, (IRestaurantSection mainStation, IReadOnlyList<IRestaurantSection> subStations)> CookingPlaceDictionary { get; set; }

		/// <summary>
		/// True while there are unsaved changes; SaveChanges is the way to persist them.
		/// </summary>
		bool IsDirty { get; }

		bool IsNew { get; set; }

		bool IsValidInput { get; }
	}

	/// <summary>
	/// Определяет цвет, размер и видимость заметки для напоминания приближения времени начала резерва.
	/// </summary>
	public enum ReserveTimeStatus
	{
		/// <summary>
		/// Нормальный, много времени.
		/// </summary>
		EnoughTime,
		/// <summary>
		/// Мало времени.
		/// </summary>
		NotMuchTime,
		/// <summary>
		/// Мало времени (для резерва - пора готовить столы).
		/// </summary>
		TimeToPrepareTable,
		/// <summary>
		/// Отставание.
		/// </summary>
		Overtime
	}
}
