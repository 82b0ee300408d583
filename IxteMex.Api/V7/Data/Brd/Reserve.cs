extern alias IxteMexApiV7;
#region using

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.UI;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Brd
{
    /// <summary>
    /// Резерв столов
    /// </summary>
    [Serializable]
    internal sealed class Reserve : Api.Data.Entity, IReserve, ISerializable, IEntity, IVersionedEntity, IReserveStub
    {
        #region Constructor

        /// <summary>
        /// Creates a reserve under the given id. Tables is marked NotNull, but it stays null here
        /// until it is set from inside the assembly.
        /// </summary>
        public Reserve(Guid id) :
            base(id)
        {
            // Пусто
        }

        #endregion

        #region Public members

        /// <summary>
        /// Заказ, под который создан резерв.
        /// Если на заказе были столы, то при сохранении резерва они будут перезаписаны.
        /// </summary>
        public IOrder Order { get; set; }

        /// <summary>
        /// Полные данные о госте, на имя которого создан резерв
        /// </summary>
        public IClient Client { get; set; }

        /// <summary>
        /// Время прибытия гостя
        /// </summary>
        public DateTime? GuestsComingTime { get; set; }

        /// <summary>
        /// Планируемое время начала обслуживания
        /// </summary>
        public DateTime EstimatedStartTime { get; set; }

        /// <summary>
        /// Комментарий к резерву
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Статус резерва
        /// </summary>
        public ReserveStatus Status { get; set; }

        /// <summary>
        /// Причина отмены резерва. null, если резерв не отменен.
        /// </summary>
        public ReserveCancelReason? CancelReason { get; set; }

        /// <summary>
        /// Список столов в резерве. Для установки постоянных столов пользуйтесь свойством Order.
        /// </summary>
        [NotNull]
        public IReadOnlyList<ITable> Tables { get; internal set; }

        /// <summary>
        /// Количество гостей
        /// </summary>
        public int GuestsCount { get; set; }

        /// <summary>
        /// Продолжительность резерва
        /// </summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Требуется ли напоминание гостям
        /// </summary>
        public bool ShouldRemind { get; set; }

        /// <summary>
        /// Уникальный идентификатор резерва в фронте клиента
        /// </summary>
        public Guid ExternalId { get; set; }

        /// <summary>
        /// Последний терминал, который редактировал заказ на бэке. Сохраняется в БД.
        /// </summary>
        public Guid LastChangedTerminalId { get; set; }

        /// <summary>
        /// Ревизия резерва
        /// </summary>
        public int Revision { get; set; }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// The formatter calls this constructor through reflection. All fourteen keys after "Id"
        /// must match GetObjectData exactly, or reading fails.
        /// </summary>
        private Reserve(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Order and Client are rebuilt as nested objects and may be null. When set, their
            // runtime types must be serializable.
            Order = (IOrder)info.GetValue("Order", typeof(IOrder));
            Client = (IClient)info.GetValue("Client", typeof(IClient));
            // GuestsComingTime and CancelReason are nullable. A stored null, meaning no arrival
            // time or no cancellation, reads back as null.
            GuestsComingTime = (DateTime?)info.GetValue("GuestsComingTime", typeof(DateTime?));
            EstimatedStartTime = (DateTime)info.GetValue("EstimatedStartTime", typeof(DateTime));
            Comment = (string)info.GetValue("Comment", typeof(string));
            Status = (ReserveStatus)info.GetValue("Status", typeof(ReserveStatus));
            CancelReason = (ReserveCancelReason?)info.GetValue("CancelReason", typeof(ReserveCancelReason?));
            // Tables is rebuilt from whatever collection was written. NotNull is not checked here,
            // so a null written on the other side reads back as null.
            Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
            GuestsCount = (int)info.GetValue("GuestsCount", typeof(int));
            Duration = (TimeSpan)info.GetValue("Duration", typeof(TimeSpan));
            ShouldRemind = (bool)info.GetValue("ShouldRemind", typeof(bool));
            ExternalId = (Guid)info.GetValue("ExternalId", typeof(Guid));
            // Revision and LastChangedTerminalId are carried unchanged, so the receiving side sees
            // the same version as the sender.
            LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before writing.
            if (info == null)
            {
                throw new ArgumentNullException(@"info");
            }

            info.AddValue("Id", Id);
            // The full order and client graphs are written, not just their ids, and every object
            // in them must be serializable.
            info.AddValue("Order", Order);
            info.AddValue("Client", Client);
            info.AddValue("GuestsComingTime", GuestsComingTime);
            info.AddValue("EstimatedStartTime", EstimatedStartTime);
            info.AddValue("Comment", Comment);
            info.AddValue("Status", Status);
            info.AddValue("CancelReason", CancelReason);
            info.AddValue("Tables", Tables);
            info.AddValue("GuestsCount", GuestsCount);
            info.AddValue("Duration", Duration);
            info.AddValue("ShouldRemind", ShouldRemind);
            info.AddValue("ExternalId", ExternalId);
            info.AddValue("LastChangedTerminalId", LastChangedTerminalId);
            info.AddValue("Revision", Revision);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// Explicit IEntity.Id returns the base Id written under "Id".
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
