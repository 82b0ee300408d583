using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Предоставляет информацию о приходе или уходе сотрудника.
	/// </summary>
	public interface IAttendanceModel : IEntity, IWithId<Guid>, IDisposable
	{
		/// <summary>
		/// Возвращает информацию о фактическом приходе или уходе.
		/// </summary>
		ITimeIntervalModel Effective { get; }

		/// <summary>
		/// Возвращает информацию о приходе или уходе, подтвержденную пользователем.
		/// </summary>
		ITimeIntervalModel Confirmed { get; }

		/// <summary>
		/// Возвращает <see langword="true" />, если фактический приход или уход все еще активен.
		/// </summary>
		bool IsOpen { get; }

		/// <summary>
		/// Возвращает <see langword="true" />, если приход или уход помечены как подтвержденные.
		/// </summary>
		bool IsConfirmed { get; }

		/// <summary>
		/// Возвращает <see langword="true" />, если приход или уход принят директором.
		/// </summary>
		bool? IsAccepted { get; }

		/// <summary>
		/// Возвращает <see langword="true" />, если приход или уход попадает в «серую зону».
		/// </summary>
		bool IsInGrayZone { get; }

		/// <summary>
		/// Возвращает <see langword="true" />, если подтвержденные время прихода или ухода не совпадают со временем, записанными сервисом авторизации.
		/// </summary>
		bool IsConfirmedModified { get; }

		/// <summary>
		/// Возвращает <see langword="true" />, если это приход или уход был создан пользователем вручную, а не автоматически.
		/// </summary>
		bool IsHandMade { get; }

		/// <summary>
		/// Возвращает или задает учитываемую продолжительность этого прихода или ухода.
		/// </summary>
		TimeSpan AccountedTime { get; set; }

		/// <summary>
		/// Возвращает <see langword="true" />, если продолжительность прихода или ухода превышает максимально допустимую.
		/// </summary>
		bool LengthExceedMaxAttendanceLength { get; }

		/// <summary>
		/// Предоставляет отдел, в котором учитывается это время прихода/ухода.
		/// </summary>
		DepartmentEntity Department { get; }

		/// <summary>
		/// Предоставляет идентификатор типа этого времени прихода/ухода.
		/// </summary>
		Guid? AttendanceTypeId { get; }

		/// <summary>
		/// Free-text comment; AddAttendance also takes a separate comment.
		/// </summary>
		string Comment { get; set; }

		/// <summary>
		/// Получает сотрудника, связанного с этим приходом/уходом.
		/// </summary>
		IEmployeeModel Employee { get; }

		/// <summary>
		/// Role under which this attendance was recorded.
		/// </summary>
		CashServer.Services.Data.IRole Role { get; }

		/// <summary>
		/// Whether the user may change this attendance.
		/// </summary>
		bool IsEditable { get; }

		/// <summary>
		/// Accept and DontAccept set the director's decision, which IsAccepted reports; IsAccepted
		/// is null until a decision is made.
		/// </summary>
		void Accept();

		void DontAccept();
	}
}
