using System;
using System.Reactive;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Критерий для ограничений на то, что мы должны представлять.
	/// </summary>
	public interface IFilterModel<T>
	{
		/// <summary>
		/// Соответствует ли объект критерию.
		/// </summary>
		bool Check(T obj);

		/// <summary>
		/// Информирование критерия фильтра об изменении.
		/// </summary>
		IObservable<Unit> CriterionChanged { get; }
	}
}
