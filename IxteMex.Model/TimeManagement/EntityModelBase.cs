using System;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Data;

namespace IxteMex.Model.TimeManagement
{
	/// <summary>
	/// Базовый класс для модели сущности
	/// </summary>
	/// <typeparam name="TDepObj">Тип наследника этого класса</typeparam>
	internal abstract class EntityModelBase<TDepObj> : DisposableModelBase<TDepObj>, IEntity
		where TDepObj : DisposableModelBase<TDepObj>
	{
		#region Конструкторы
		protected EntityModelBase()
		{
			// A new model with no backing entity gets a unique random Id.
			Id = Guid.NewGuid();
		}

		protected EntityModelBase(IEntity entity)
		{
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}

			// Copying the entity's Id keeps equality by Id consistent with the stored entity, for
			// example in the position comparer.
			Id = entity.Id;
		}
		#endregion

		#region IEntity Members

		/// <summary>
		/// Id модели
		/// </summary>
		public Guid Id { get; }

		#endregion
	}
}
