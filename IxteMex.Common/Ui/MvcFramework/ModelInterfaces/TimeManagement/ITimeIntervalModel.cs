using System;
using Brarovo.CashServer.Services.Core;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Хранит два <see cref="DateTime"/> для представления пары времени прихода и ухода.
	/// </summary>
	public interface ITimeIntervalModel : IComparable<ITimeIntervalModel>, IComparable
	{
		/// <summary>
		/// Время прихода.
		/// </summary>
		DateTime Begin { get; set; }

		/// <summary>
		/// Время ухода.
		/// </summary>
		/// <remarks>
		/// Может быть <see langword="null" />, если время прихода открыто, и время ухода ещё не определено.
		/// </remarks>
		DateTime? End { get; set; }

		/// <summary>
		/// Продолжительность.
		/// </summary>
		TimeSpan? Length { get; set; }

		/// <summary>
		/// Возвращает соответствующий этому временному интервалу <see cref="DateInterval" />.
		/// </summary>
		DateInterval TimeInterval { get; }
	}
}
