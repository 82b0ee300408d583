/*
 * Represents a table reservation that links an order, a client and a list of tables, with times,
 * guest count, duration, status and a reminder flag, and serializes it through ISerializable. The
 * Guid id is read from "Id" and handed to the Entity base constructor. The other ten entries match
 * GetObjectData key for key. Order, Client and Tables are stored as references, so the formatter
 * writes those objects too.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;

namespace IxteMex.Api.V5.Data.Brd
{
	/// <summary>
	/// Бронь
	/// </summary>
	[Serializable]
	internal sealed class Reserve : Entity, IReserve, ISerializable, IEntity, IReserveStub
	{
		/// <summary>
		/// Leaves every other property at its default: references null, GuestsCount 0, Duration
		/// TimeSpan.Zero, EstimatedStartTime DateTime.MinValue and Status the enum value 0.
		/// </summary>
		public Reserve (Guid id) : base (id)
		{
		}

		/// <summary>
		/// Заказ.
		/// </summary>
		public IOrder Order
		{
			get;
			set;
		}

		/// <summary>
		/// Клиент. 
		/// </summary>
		public IClient Client
		{
			get;
			set;
		}

		/// <summary>
		/// Ожидаемое время прибытия клиента.
		/// </summary>
		public DateTime? GuestsComingTime
		{
			// Null when no arrival time is set, unlike EstimatedStartTime, which is a non-nullable
			// DateTime.
			get;
			set;
		}

		/// <summary>
		/// Желаемое начало резервирования.
		/// </summary>
		public DateTime EstimatedStartTime
		{
			get;
			set;
		}

		/// <summary>
		/// Комментарий к брони.
		/// </summary>
		public string Comment
		{
			get;
			set;
		}

		/// <summary>
		/// Статус бронирования 
		/// </summary>
		public ReserveStatus Status
		{
			get;
			set;
		}

		/// <summary>
		/// Столы на которых выполняется это резервирование 
		/// </summary>
		public IReadOnlyList<ITable> Tables { get; internal set; }

		/// <summary>
		/// Ожидаемое количество персон
		/// </summary>
		public int GuestsCount { get; set; }

		/// <summary>
		/// Примерное время сидения гостей в столе
		/// </summary>
		public TimeSpan Duration { get; set; }

		/// <summary>
		/// Определяет нужно ли напоминать о брони
		/// </summary>
		public bool ShouldRemind { get; set; }

		// десериализационный конструктор
		private Reserve (SerializationInfo info, StreamingContext context) : base ((Guid)info.GetValue ("Id", typeof (Guid)))
		{
			Order = (IOrder)info.GetValue ("Order", typeof (IOrder));
			Client = (IClient)info.GetValue ("Client", typeof (IClient));
			GuestsComingTime = (DateTime?)info.GetValue ("GuestsComingTime", typeof (DateTime?));
			// EstimatedStartTime and, below, Duration are unboxed straight from the stored values,
			// so a missing key throws rather than falling back to a default.
			EstimatedStartTime = (DateTime)info.GetValue ("EstimatedStartTime", typeof (DateTime));
			Comment = (string)info.GetValue ("Comment", typeof (string));
			Status = (ReserveStatus)info.GetValue ("Status", typeof (ReserveStatus));
			// Tables has only an internal setter, so apart from this constructor only code in this
			// assembly can assign it.
			Tables = (IReadOnlyList<ITable>)info.GetValue ("Tables", typeof (IReadOnlyList<ITable>));
			GuestsCount = (int)info.GetValue ("GuestsCount", typeof (int));
			Duration = (TimeSpan)info.GetValue ("Duration", typeof (TimeSpan));
			ShouldRemind = (bool)info.GetValue ("ShouldRemind", typeof (bool));
		}

		[System.Security.Permissions.SecurityPermission (System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			// Rejects a null info before writing, so no partial entries are added.
			if (info == null) throw new ArgumentNullException ("info");
			info.AddValue ("Id", Id);
			info.AddValue ("Order", Order);
			info.AddValue ("Client", Client);
			info.AddValue ("GuestsComingTime", GuestsComingTime);
			info.AddValue ("EstimatedStartTime", EstimatedStartTime);
			info.AddValue ("Comment", Comment);
			info.AddValue ("Status", Status);
			info.AddValue ("Tables", Tables);
			info.AddValue ("GuestsCount", GuestsCount);
			info.AddValue ("Duration", Duration);
			info.AddValue ("ShouldRemind", ShouldRemind);
		}

	}
}
