extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Резерв стола.
	/// </summary>
	[Serializable]
	internal sealed class Reserve : IxteMex.Api.Data.Entity, IReserve, ISerializable, IReserveStub
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="id">Идентификатор.</param>
		public Reserve(Guid id) : base(id)
		{
		}

		#region IReserve members 

		/// <summary>
		/// Возвращает или задает заказ.
		/// </summary>
		public IOrder Order { get; set; }

		/// <summary>
		/// Возвращает или задает клиента.
		/// </summary>
		public IClient Client { get; set; }

		/// <summary>
		/// Возвращает или задает время прихода гостей.
		/// </summary>
		public DateTime? GuestsComingTime { get; set; }

		/// <summary>
		/// Возвращает или задает запланированное время начала резерва.
		/// </summary>
		public DateTime EstimatedStartTime { get; set; }

		/// <summary>
		/// Возвращает или задает комментарий к резерву.
		/// </summary>
		public string Comment { get; set; }

		/// <summary>
		/// Возвращает или задает статус резерва.
		/// </summary>
		public ReserveStatus Status { get; set; }

		/// <summary>
		/// Возвращает или задает причину отмены резерва. 
		/// </summary>
		public ReserveCancelReason? CancelReason { get; set; }

		/// <summary>
		/// Возвращает столы на которые распространяется резерв.
		/// </summary>
		public IReadOnlyList<ITable> Tables { get; internal set; }

		/// <summary>
		/// Возвращает или задает количество гостей.
		/// </summary>
		public int GuestsCount { get; set; }

		/// <summary>
		/// Возвращает или задает продолжительность резерва.
		/// </summary>
		public TimeSpan Duration { get; set; }

		/// <summary>
		/// Возвращает или задает признак необходимости напоминания.
		/// </summary>
		public bool ShouldRemind { get; set; }

		/// <summary>
		/// Возвращает или задает признак необходимости временной блокировки заказов в кухнях, при зажигании буфера.
		/// </summary>
		public bool IsBanquet { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор резерва во внешней системе.
		/// </summary>
		public Guid ExternalId { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор терминала, на котором был создан или изменен резерв. 
		/// </summary>
		public Guid LastChangedTerminalId { get; set; }

		/// <summary>
		/// Возвращает или задает тип бронирования.
		/// </summary>
		public string ActivityType { get; set; }

		/// <summary>
		/// Возвращает или задает ревизию резерва.
		/// </summary>
		public int Revision { get; set; }
		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private Reserve(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Every key read here must also be written in GetObjectData. GetValue throws on a
			// missing name, so adding a property on one side only breaks reading of any data that
			// lacks it.
			Order = (IOrder)info.GetValue("Order", typeof(IOrder));
			// Order and Client are stored as nested objects, so their runtime types must be
			// serializable too or the whole reserve fails to serialize.
			Client = (IClient)info.GetValue("Client", typeof(IClient));
			// A null GuestsComingTime is stored as a null value, and the cast to DateTime? turns
			// it back into null.
			GuestsComingTime = (DateTime?)info.GetValue("GuestsComingTime", typeof(DateTime?));
			EstimatedStartTime = (DateTime)info.GetValue("EstimatedStartTime", typeof(DateTime));
			Comment = (string)info.GetValue("Comment", typeof(string));
			Status = (ReserveStatus)info.GetValue("Status", typeof(ReserveStatus));
			// A null CancelReason comes back as null in the same way, which marks a reserve that
			// has no cancel reason.
			CancelReason = (ReserveCancelReason?)info.GetValue("CancelReason", typeof(ReserveCancelReason?));
			// The concrete list behind Tables is serialized as it is, so it must be a serializable
			// type. Tables has an internal setter, and this constructor is one of the places that
			// fills it.
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			GuestsCount = (int)info.GetValue("GuestsCount", typeof(int));
			Duration = (TimeSpan)info.GetValue("Duration", typeof(TimeSpan));
			ShouldRemind = (bool)info.GetValue("ShouldRemind", typeof(bool));
			IsBanquet = (bool)info.GetValue("IsBanquet", typeof(bool));
			// An empty Guid round-trips unchanged here; it is not turned into null.
			ExternalId = (Guid)info.GetValue("ExternalId", typeof(Guid));
			LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
			ActivityType = (string)info.GetValue("ActivityType", typeof(string));
			// Revision is restored as written, with no check or increment on read.
			Revision = (int)info.GetValue("Revision", typeof(int));
		}

		/// <summary>
		/// Вызывается для заполнения объекта <see cref="SerializationInfo"/> данными, необходимыми для сериализации целевого объекта. 
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// Keys are looked up by name on read, so the order of these calls does not matter, but
			// each name must match the constructor exactly.
			info.AddValue("Id", Id);
			info.AddValue("Order", Order);
			info.AddValue("Client", Client);
			info.AddValue("GuestsComingTime", GuestsComingTime);
			info.AddValue("EstimatedStartTime", EstimatedStartTime);
			info.AddValue("Comment", Comment);
			info.AddValue("Status", Status);
			info.AddValue("CancelReason", CancelReason);
			// Null is allowed here and comes back as null; an empty list comes back as an empty
			// list.
			info.AddValue("Tables", Tables);
			info.AddValue("GuestsCount", GuestsCount);
			info.AddValue("Duration", Duration);
			info.AddValue("ShouldRemind", ShouldRemind);
			info.AddValue("IsBanquet", IsBanquet);
			info.AddValue("ExternalId", ExternalId);
			info.AddValue("LastChangedTerminalId", LastChangedTerminalId);
			info.AddValue("ActivityType", ActivityType);
			info.AddValue("Revision", Revision);
		}

		#endregion
	}
}
