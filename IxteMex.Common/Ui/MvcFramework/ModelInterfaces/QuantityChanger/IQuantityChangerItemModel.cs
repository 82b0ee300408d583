using System;
using System.Reactive.Subjects;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuantityChanger
{
	/// <summary>
	/// Обертка элемента
	/// </summary>
	public interface IQuantityChangerItemModel : IDisposable 
	{
		/// <summary>
		/// Наименование
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Минимально допустимое количество
		/// </summary>
		int MinimalQuantity { get; }

		/// <summary>
		/// Максимальное допустимое количество
		/// </summary>
		int MaximalQuantity { get; }

		/// <summary>
		/// Выбранное количество
		/// </summary>
		int Quantity { get; set; }

		/// <summary>
		/// Возвращает <c>true</c>, если можно добавить блюдо
		/// </summary>
		bool CanAddOne { get; }

		/// <summary>
		/// Возвращает <c>true</c>, если можно убавить блюдо
		/// </summary>
		bool CanRemoveOne { get; }

		/// <summary>
		/// Возвращает <c>true</c>, если выбранное кол-во в допустимых рамках
		/// </summary>
		bool IsValid { get; }
	}
}
