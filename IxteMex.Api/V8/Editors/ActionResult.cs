extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Api.V8.Data;
using Brarovo.Framework.Data;
using IEntity = IxteMexApiV8::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V8.Editors
{
    /// <summary>
    /// What an edit action produced, built into its API entity once the session's changes are written.
    /// </summary>
    internal interface IActionResult
    {
        IEntity GetResult(Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities);
    }

    /// <summary>
    /// Результат действия с сущностью типа <typeparamref name="TEntity"/>.
    /// </summary>
    /// <typeparam name="TEntity">Тип сущности.</typeparam>
    internal class ActionResult<TEntity> : IActionResult
        where TEntity : class
    {
        /// <summary>
        /// The API view is built later, in GetResult, from the entity sets that are current at that
        /// moment, not when the result is created.
        /// </summary>
        private readonly Func<Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult;

        /// <summary>
        /// Создаёт экземпляр типа <see cref="ActionResult{TEntity}"/>.
        /// </summary>
        /// <param name="entity">Сущность.</param>
        /// <param name="getResult">Функция получения представления сущности из API.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="entity"/> или <paramref name="getResult"/> не задан.
        /// </exception>
        public ActionResult(TEntity entity, Func<Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult)
        {
            // Both arguments are required, so Entity and the result function are never null after
            // construction.
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            if (getResult == null)
                throw new ArgumentNullException(nameof(getResult));

            Entity = entity;
            this.getResult = getResult;
        }

        /// <summary>
        /// Созданная сущность.
        /// </summary>
        public TEntity Entity { get; }

        /// <summary>
        /// Получить представление созданной сущности <see cref="Entity"/>.
        /// </summary>
        /// <param name="projector">Функция, проецирующая сущности сервера в сущности API.</param>
        /// <param name="changedFrontEntities">Актуальные локальные сущности Кассового Сервера.</param>
        /// <param name="changedCommonEntities">Актуальные серверные сущности.</param>
        public IEntity GetResult(Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities)
        {
            // The call is deferred. Exceptions from the projection surface here, not in the
            // factory methods.
            return getResult(projector, changedFrontEntities, changedCommonEntities);
        }
    }

    /// <summary>
    /// Результат действия с заблокированной сущностью типа <typeparamref name="TEntity"/>.
    /// </summary>
    /// <typeparam name="TEntity">Тип сущности.</typeparam>
    internal sealed class LockedActionResult<TEntity> : ActionResult<TEntity> where TEntity : class
    {
        /// <summary>
        /// Создаёт экземпляр типа <see cref="LockedActionResult{TEntity}"/>.
        /// </summary>
        /// <param name="entity">Сущность.</param>
        /// <param name="getResult">Функция получения представления сущности из API.</param>
        /// <param name="lockHolder">Держатель лока.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="entity"/> или <paramref name="getResult"/> или <paramref name="lockHolder"/> не задан.
        /// </exception>
        public LockedActionResult(TEntity entity, Func<Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult, ILockHolder lockHolder)
            : base(entity, getResult)
        {
            // The lock holder is checked after the base constructor, so a null entity is reported
            // before a null lock holder.
            if (lockHolder == null)
                throw new ArgumentNullException(nameof(lockHolder));

            LockHolder = lockHolder;
        }

        /// <summary>
        /// Держатель лока.
        /// </summary>
        public ILockHolder LockHolder { get; }
    }

    /// <summary>
    /// Методы-расширения для <see cref="ActionResult{TEntity}"/>.
    /// </summary>
    internal static class ActionResult
    {
        /// <summary>
        /// Создать экземпляр типа <see cref="LockedActionResult{TEntity}"/> для заблокированного заказа.
        /// </summary>
        /// <typeparam name="TBuilder"> Интерфейс-строитель моделей заказа. </typeparam>
        /// <typeparam name="TEntity"> Синхронизируемая сущность. </typeparam>
        /// <param name="entity">Сущность заказа с установленной блокировкой.</param>
        /// <param name="getResult">Функция, преобразующая данные для API.</param>
        public static LockedActionResult<TBuilder> FromLockedEntity<TBuilder, TEntity>(ILockHolder<TBuilder> entity, Func<Projector, TEntity, IEntity> getResult)
			where TBuilder : class, Brarovo.Framework.Data.IEntity
			where TEntity : class, ISynchronizedFrontEntity
		{
            // getResult is not checked here. A null value fails only when GetResult is invoked.
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            // The lock holder itself is kept as LockHolder, and its Target becomes Entity.
            return
                new LockedActionResult<TBuilder>(
                    entity.Target,
                    (p, frontEntities, a) => getResult.Invoke(p, (TEntity) frontEntities.Single(e => e.Id == entity.Target.Id)),
                    entity);
        }

        /// <summary>
        /// Создать экземпляр типа <see cref="ActionResult{TEntity}"/>.
        /// </summary>
        /// <param name="entity">Сущность.</param>
        /// <param name="getResult">Функция получения представления сущности из API.</param>
        public static ActionResult<TEntity> FromEntity<TEntity>(TEntity entity, Func<Projector, IEntity> getResult) where TEntity : class
        {
            // A null entity gives a null result, not an exception, so callers must allow for null.
            return entity == null
                ? null
                : new ActionResult<TEntity>(entity, (p, frontEntities, a) => getResult(p));
        }

        /// <summary>
        /// Создать экземпляр типа <see cref="ActionResult{TEntity}"/>.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="entity">Сущность элемента заказа.</param>
        /// <param name="getResult">Функция получения представления элемента заказа из API.</param>
        /// <param name="context">Контекст работы сессии.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="order"/> или <paramref name="entity"/> не задан.
        /// </exception>
        public static ActionResult<TEntity> FromOrderElement<TEntity>(IBaseOrderBuilder order, TEntity entity, Func<Projector, Func<TEntity, IBaseOrderBuilder, IEntity>> getResult, SessionContext context)
            where TEntity : class, IWithId<Guid>
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            // The element id is mapped to its order in the session context. A later call for the
            // same id overwrites the entry, and a null context throws here.
            context.OrderElementToOrder[entity.Id] = order;
            // The order is read from the context when GetResult runs, not captured now, so the
            // latest mapping for this element id is used.
            return new ActionResult<TEntity>(entity, (p, frontEntities, commonEntities) => getResult.Invoke(p)(entity, context.OrderElementToOrder[entity.Id]));
        }
    }
}
