using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Предоставляет информацию о рабочей смене.
	/// </summary>
	public interface IShiftModel : IEntity, IWithId<Guid>, IComparable<IShiftModel>
	{
		/// <summary>
		/// Время начала смены.
		/// </summary>
		DateTime Begin { get; }

		/// <summary>
		/// Время конца смены.
		/// </summary>
		DateTime End { get; }

		/// <summary>
		/// Продолжительность перерывов в смене.
		/// </summary>
		TimeSpan BreaksLength { get; }

		/// <summary>
		/// Нарушения смен, которые относятся к этой смене.
		/// </summary>
		IReadOnlyObservableCollection<IShiftScheduleViolationModel> Violations { get; }
	}
}
