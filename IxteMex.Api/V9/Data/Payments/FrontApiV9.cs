extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Data.Payments
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;
	using IxteMex.Api.Attributes.JetBrains;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Orders;
	using IxteMexApiV9::IxteMex.Api.Data.Organization;
	using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
	using IxteMexApiV9::IxteMex.Api.Data.Payments;
	using IxteMexApiV9::IxteMex.Api.Data.View;
	using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
	using IxteMexApiV9::IxteMex.Api.Exceptions;
	
	
	/// <summary>
	/// Представляет тип оплаты, используемый для учета пожертвований на стороне кассового сервера.
	/// </summary>
	[Serializable]
	internal sealed class DonationType: IxteMex.Api.Data.Entity, IDonationType, System.Runtime.Serialization.ISerializable
	{
		
		/// <summary>
		/// The id is fixed at construction through the Entity base, and every other property is
		/// left at its default until it is set.
		/// </summary>
		public DonationType(System.Guid id): base(id) 
		{
		}
		
		/// <summary>
		/// Имя.
		/// </summary>
		public string Name
		{
			get;
			set;
		}
		
		/// <summary>
		/// Типы заказов, для которых доступен тип оплаты.
		/// </summary>
		public OrderServiceTypes OrderServiceTypes
		{
			get;
			set;
		}
		
		/// <summary>
		/// Коллекция типов оплаты, возможные внутренние пожертвования.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<IPaymentType> PaymentTypes
		{
			get;
			internal set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private DonationType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The values are read in the same order they were written, though SerializationInfo
			// looks them up by name, so the order does not matter. Only the names have to match.
			this.Name = (string)info.GetValue("Name", typeof(string));
			this.OrderServiceTypes = (IxteMexApiV9::IxteMex.Api.Data.Organization.OrderServiceTypes)info.GetValue("OrderServiceTypes", typeof(IxteMexApiV9::IxteMex.Api.Data.Organization.OrderServiceTypes));
			// The stored list is restored through the same interface type it was written as, so
			// whatever list instance was serialized must itself be serializable. Otherwise the
			// whole DonationType fails to serialize.
			this.PaymentTypes = (System.Collections.Generic.IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType>)info.GetValue("PaymentTypes", typeof(System.Collections.Generic.IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType>));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// A null info is rejected up front with ArgumentNullException, before any value is
			// added.
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// The key names written here must match the ones read in the deserialization
			// constructor exactly. A missing key makes GetValue throw SerializationException, so
			// renaming or removing one breaks restoring any stream written before the change.
			info.AddValue("Id", base.Id);
			info.AddValue("Name", this.Name);
			info.AddValue("OrderServiceTypes", this.OrderServiceTypes);
			info.AddValue("PaymentTypes", this.PaymentTypes);
		}
		#endregion

		#region Little
		
		/// <summary>
		/// This is an explicit implementation of IEntity.Id. It returns the Id held by the Entity
		/// base, so the id seen through the interface is always the one passed to the constructor.
		/// </summary>
		Guid IEntity.Id
		{
			get
			{
				return base.Id;
			}
		}
		
		#endregion

		
	}
	
	/// <summary>
	/// Представляет дополнительную валюту.
	/// </summary>
	[Serializable]
	internal sealed class AdditionalCurrency: IxteMex.Api.Data.Entity, IAdditionalCurrency, System.Runtime.Serialization.ISerializable
	{
		
		/// <summary>
		/// Only the id is given at construction. The string properties start as null and
		/// ShowCurrency starts as false.
		/// </summary>
		public AdditionalCurrency(System.Guid id): base(id) 
		{
		}
		
		/// <summary>
		/// Полное название дополнительной валюты.
		/// </summary>
		public string IsoName
		{
			get;
			set;
		}
		
		/// <summary>
		/// Короткое название валюты для отображения в интерфейсе.
		/// </summary>
		public string ShortNameForGui
		{
			get;
			set;
		}
		
		/// <summary>
		/// Краткое название/сокращение валюты.
		/// </summary>
		public string ShortName
		{
			get;
			set;
		}
		
		/// <summary>
		/// true, если в чеке печатается название валюты, иначе false.
		/// </summary>
		public bool ShowCurrency
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private AdditionalCurrency(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.IsoName = (string)info.GetValue("IsoName", typeof(string));
			this.ShortNameForGui = (string)info.GetValue("ShortNameForGui", typeof(string));
			this.ShortName = (string)info.GetValue("ShortName", typeof(string));
			this.ShowCurrency = (bool)info.GetValue("ShowCurrency", typeof(bool));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// Each key added here needs a matching GetValue in the private constructor, and the
			// reverse. Adding a read for a new key makes every older stream fail to restore,
			// because GetValue throws when the key is absent.
			info.AddValue("Id", base.Id);
			info.AddValue("IsoName", this.IsoName);
			info.AddValue("ShortNameForGui", this.ShortNameForGui);
			info.AddValue("ShortName", this.ShortName);
			info.AddValue("ShowCurrency", this.ShowCurrency);
		}
		#endregion

		#region Little
		
		/// <summary>
		/// The id is read through the interface and comes from the base Entity, the same value
		/// written under the "Id" key.
		/// </summary>
		Guid IEntity.Id
		{
			get
			{
				return base.Id;
			}
		}
		
		#endregion

		
	}
}

namespace IxteMex.Api.V9.Data.Brd
{
	
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;
	using IxteMex.Api.Attributes.JetBrains;
	using IxteMexApiV9::IxteMex.Api.Data.Brd;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Orders;
	using IxteMexApiV9::IxteMex.Api.Data.Organization;
	using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
	using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
	using IxteMexApiV9::IxteMex.Api.Exceptions;
	
	
	/// <summary>
	/// Причина отмены доставки.
	/// </summary>
	[Serializable]
	internal sealed class DeliveryCancelCause: IxteMex.Api.Data.Entity, IDeliveryCancelCause, System.Runtime.Serialization.ISerializable
	{
		
		/// <summary>
		/// The id comes from the base Entity and Name stays null until it is assigned.
		/// </summary>
		public DeliveryCancelCause(System.Guid id): base(id) 
		{
		}
		
		/// <summary>
		/// Название причины отмены доставки.
		/// </summary>
		public string Name
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private DeliveryCancelCause(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.Name = (string)info.GetValue("Name", typeof(string));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// Id and Name are the only state kept. Any new property is lost across the boundary
			// unless it is written here and read back in the constructor.
			info.AddValue("Id", base.Id);
			info.AddValue("Name", this.Name);
		}
		#endregion

		#region Little
		
		/// <summary>
		/// The interface id is the base Entity id, set once in the constructor and never changed
		/// afterwards.
		/// </summary>
		Guid IEntity.Id
		{
			get
			{
				return base.Id;
			}
		}
		
		#endregion

		
	}
	
	/// <summary>
	/// Бронирование столиков гостем.
	/// </summary>
	[Serializable]
	internal sealed class Reserve: IxteMex.Api.Data.Entity, IReserve, System.Runtime.Serialization.ISerializable, IReserveStub
	{
		
		/// <summary>
		/// Only the id is set here. EstimatedStartTime starts as DateTime.MinValue, Duration as
		/// zero, and the collections and references as null.
		/// </summary>
		public Reserve(System.Guid id): base(id) 
		{
		}
		
		/// <summary>
		/// Заказ по брони.
		/// </summary>
		public IOrder Order
		{
			get;
			set;
		}
		
		/// <summary>
		/// Клиент, сделавший бронь.
		/// </summary>
		public IClient Client
		{
			get;
			set;
		}
		
		/// <summary>
		/// Время, когда планируется прибытие гостей.
		/// </summary>
		public System.Nullable<System.DateTime> GuestsComingTime
		{
			get;
			set;
		}
		
		/// <summary>
		/// Ориентировочное время начала бронирования.
		/// </summary>
		public System.DateTime EstimatedStartTime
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
		/// Статус брони.
		/// </summary>
		public ReserveStatus Status
		{
			get;
			set;
		}
		
		/// <summary>
		/// Причина отмены бронирования.
		/// </summary>
		public System.Nullable<ReserveCancelReason> CancelReason
		{
			get;
			set;
		}
		
		/// <summary>
		/// Столики, которые забронированы клиентом.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<ITable> Tables
		{
			get;
			internal set;
		}
		
		/// <summary>
		/// Кол-во гостей.
		/// </summary>
		public int GuestsCount
		{
			get;
			set;
		}
		
		/// <summary>
		/// Ориентировочное время бронирования.
		/// </summary>
		public System.TimeSpan Duration
		{
			get;
			set;
		}
		
		/// <summary>
		/// Нужно ли уведомлять пользователя об истекании времени бронирования.
		/// </summary>
		public bool ShouldRemind
		{
			get;
			set;
		}
		
		/// <summary>
		/// true, если бронь является банкетом, иначе false.
		/// </summary>
		public bool IsBanquet
		{
			get;
			set;
		}
		
		/// <summary>
		/// Внешний идентификатор.
		/// </summary>
		public System.Guid ExternalId
		{
			get;
			set;
		}
		
		/// <summary>
		/// Идентификатор последнего терминала, на котором была изменена бронь.
		/// </summary>
		public System.Guid LastChangedTerminalId
		{
			get;
			set;
		}
		
		/// <summary>
		/// Тип активности
		/// </summary>
		public string ActivityType
		{
			get;
			set;
		}
		
		/// <summary>
		/// Номер ревизии.
		/// </summary>
		public int Revision
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private Reserve(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.Order = (IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder)info.GetValue("Order", typeof(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder));
			this.Client = (IxteMexApiV9::IxteMex.Api.Data.Brd.IClient)info.GetValue("Client", typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IClient));
			// A null GuestsComingTime is stored as a null object and read back as null, so "no
			// time set" survives the round trip.
			this.GuestsComingTime = (Nullable<System.DateTime>)info.GetValue("GuestsComingTime", typeof(Nullable<System.DateTime>));
			// EstimatedStartTime is a non-nullable DateTime. It must be present in the stream, or
			// GetValue throws.
			this.EstimatedStartTime = (System.DateTime)info.GetValue("EstimatedStartTime", typeof(System.DateTime));
			this.Comment = (string)info.GetValue("Comment", typeof(string));
			this.Status = (IxteMexApiV9::IxteMex.Api.Data.Brd.ReserveStatus)info.GetValue("Status", typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.ReserveStatus));
			// A null CancelReason is stored as a null object and restored as null. Readers can
			// rely on null meaning no cancel reason was recorded.
			this.CancelReason = (Nullable<IxteMexApiV9::IxteMex.Api.Data.Brd.ReserveCancelReason>)info.GetValue("CancelReason", typeof(Nullable<IxteMexApiV9::IxteMex.Api.Data.Brd.ReserveCancelReason>));
			// Tables comes back as the same kind of list that was written. Each ITable in it must
			// be serializable for the Reserve to make the trip.
			this.Tables = (System.Collections.Generic.IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable>)info.GetValue("Tables", typeof(System.Collections.Generic.IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable>));
			// GuestsCount and Revision are read as int. A stream whose entry cannot convert to int
			// fails here.
			this.GuestsCount = (int)info.GetValue("GuestsCount", typeof(int));
			// Duration is restored as a TimeSpan value, so a zero duration comes back as zero.
			this.Duration = (System.TimeSpan)info.GetValue("Duration", typeof(System.TimeSpan));
			this.ShouldRemind = (bool)info.GetValue("ShouldRemind", typeof(bool));
			this.IsBanquet = (bool)info.GetValue("IsBanquet", typeof(bool));
			// ExternalId and LastChangedTerminalId are Guid values here. An unset id round-trips
			// as Guid.Empty.
			this.ExternalId = (System.Guid)info.GetValue("ExternalId", typeof(System.Guid));
			this.LastChangedTerminalId = (System.Guid)info.GetValue("LastChangedTerminalId", typeof(System.Guid));
			this.ActivityType = (string)info.GetValue("ActivityType", typeof(string));
			this.Revision = (int)info.GetValue("Revision", typeof(int));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// Order and Client are written as object references, so their own types must be
			// serializable too. A single non-serializable member fails serialization of the whole
			// Reserve.
			info.AddValue("Id", base.Id);
			info.AddValue("Order", this.Order);
			info.AddValue("Client", this.Client);
			info.AddValue("GuestsComingTime", this.GuestsComingTime);
			info.AddValue("EstimatedStartTime", this.EstimatedStartTime);
			info.AddValue("Comment", this.Comment);
			info.AddValue("Status", this.Status);
			info.AddValue("CancelReason", this.CancelReason);
			info.AddValue("Tables", this.Tables);
			info.AddValue("GuestsCount", this.GuestsCount);
			info.AddValue("Duration", this.Duration);
			info.AddValue("ShouldRemind", this.ShouldRemind);
			info.AddValue("IsBanquet", this.IsBanquet);
			info.AddValue("ExternalId", this.ExternalId);
			info.AddValue("LastChangedTerminalId", this.LastChangedTerminalId);
			info.AddValue("ActivityType", this.ActivityType);
			info.AddValue("Revision", this.Revision);
		}
		#endregion

		#region Little
		
		/// <summary>
		/// The value returned through IEntity is the base id that was written under the "Id" key
		/// during serialization.
		/// </summary>
		Guid IEntity.Id
		{
			get
			{
				return base.Id;
			}
		}
		
		#endregion

		
	}

	/// <summary>
	/// Регион.
	/// </summary>
	[Serializable]
	internal sealed class Region : IxteMex.Api.Data.Entity, IRegion, System.Runtime.Serialization.ISerializable
	{

		/// <summary>
		/// The id passes to Entity, and Name is null until set.
		/// </summary>
		public Region(System.Guid id): base(id) 
		{
		}

		/// <summary>
		/// Название.
		/// </summary>
		public string Name
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private Region(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.Name = (string)info.GetValue("Name", typeof(string));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			info.AddValue("Id", base.Id);
			info.AddValue("Name", this.Name);
		}
		#endregion

		#region Little
		
		/// <summary>
		/// The explicit interface member forwards to the base id passed in the constructor.
		/// </summary>
		Guid IEntity.Id
		{
			get
			{
				return base.Id;
			}
		}
		
		#endregion

		
	}
	
	/// <summary>
	/// Город.
	/// </summary>
	[Serializable]
	internal sealed class City: IxteMex.Api.Data.Entity, ICity, System.Runtime.Serialization.ISerializable
	{
		
		/// <summary>
		/// The id passes to Entity. IsActive starts as false, so a new city counts as inactive
		/// until it is set.
		/// </summary>
		public City(System.Guid id): base(id) 
		{
		}
		
		/// <summary>
		/// Название.
		/// </summary>
		public string Name
		{
			get;
			set;
		}
		
		/// <summary>
		/// Активность.
		/// </summary>
		public bool IsActive
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private City(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.Name = (string)info.GetValue("Name", typeof(string));
			this.IsActive = (bool)info.GetValue("IsActive", typeof(bool));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			info.AddValue("Id", base.Id);
			info.AddValue("Name", this.Name);
			info.AddValue("IsActive", this.IsActive);
		}
		#endregion

		#region Little
		
		/// <summary>
		/// The IEntity id always equals the base id given to the constructor or read from the "Id"
		/// key.
		/// </summary>
		Guid IEntity.Id
		{
			get
			{
				return base.Id;
			}
		}
		
		#endregion

		
	}

    /// <summary>
    /// Улица.
    /// </summary>
    [Serializable]
	internal sealed class Street: IxteMex.Api.Data.Entity, IStreet, System.Runtime.Serialization.ISerializable, IStreetStub
	{
		
		/// <summary>
		/// The id passes to Entity. City is null and Revision is zero until they are assigned.
		/// </summary>
		public Street(System.Guid id): base(id) 
		{
		}
		
		/// <summary>
		/// Название.
		/// </summary>
		public string Name
		{
			get;
			set;
		}
		
		/// <summary>
		/// Активность.
		/// </summary>
		public bool IsActive
		{
			get;
			set;
		}
		
		/// <summary>
		/// Город, к которому относится улица.
		/// </summary>
		public ICity City
		{
			get;
			set;
		}
		
		/// <summary>
		/// Внешний идентификатор.
		/// </summary>
		public string ExternalId
		{
			get;
			set;
		}
		
		/// <summary>
		/// Ревизия.
		/// </summary>
		public int Revision
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private Street(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.Name = (string)info.GetValue("Name", typeof(string));
			this.IsActive = (bool)info.GetValue("IsActive", typeof(bool));
			this.City = (IxteMexApiV9::IxteMex.Api.Data.Brd.ICity)info.GetValue("City", typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.ICity));
			// For a street, ExternalId is a string, unlike the Guid ExternalId on Reserve. A null
			// is kept as null.
			this.ExternalId = (string)info.GetValue("ExternalId", typeof(string));
			this.Revision = (int)info.GetValue("Revision", typeof(int));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			info.AddValue("Id", base.Id);
			info.AddValue("Name", this.Name);
			info.AddValue("IsActive", this.IsActive);
			// City is written as a reference. Its concrete type has to be serializable, and a null
			// City restores as null.
			info.AddValue("City", this.City);
			info.AddValue("ExternalId", this.ExternalId);
			info.AddValue("Revision", this.Revision);
		}
		#endregion

		#region Little
		
		/// <summary>
		/// The interface id comes from the Entity base, not from ExternalId, which is a separate
		/// string.
		/// </summary>
		Guid IEntity.Id
		{
			get
			{
				return base.Id;
			}
		}
		
		#endregion

		
	}
	
	/// <summary>
	/// Структурированный адрес доставки.
	/// </summary>
	[Serializable]
	internal sealed class Address: IAddress, System.Runtime.Serialization.ISerializable
	{
		
		/// <summary>
		/// Every field starts as null, including Distance, which means no distance is known.
		/// </summary>
		public Address()
		{
		}
		
		/// <summary>
		/// Свободный адрес доставки.
		/// </summary>
		public string Line1
		{
			get;
			set;
		}
		
		/// <summary>
		/// Дополнительная строка свободного адреса доставки.
		/// </summary>
		public string Line2
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - регион.
		/// </summary>
		public IRegion Region
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - улица.
		/// </summary>
		public IStreet Street
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - номер дома.
		/// </summary>
		public string House
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - корпус.
		/// </summary>
		public string Building
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - квартира.
		/// </summary>
		public string Flat
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - подъезд.
		/// </summary>
		public string Entrance
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - этаж.
		/// </summary>
		public string Floor
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - домофон.
		/// </summary>
		public string Doorphone
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - индекс.
		/// </summary>
		public string Index
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - внешний идентификатор.
		/// </summary>
		public string ExternalCartographyId
		{
			get;
			set;
		}
		
		/// <summary>
		/// Структурированный адрес - Дополнительная информация.
		/// </summary>
		public string AdditionalInfo
		{
			get;
			set;
		}
		
		/// <summary>
		/// Дополнительная информация для поиска.
		/// </summary>
		public string Title
		{
			get;
			set;
		}
		
		/// <summary>
		/// Дополнительная информация для поиска.
		/// </summary>
		public string Subtitle
		{
			get;
			set;
		}
		
		/// <summary>
		/// Дистанция до выбранной точки.
		/// </summary>
		public System.Nullable<int> Distance
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private Address(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			// All address parts are free-form strings, and each one may be null after restoring.
			this.Line1 = (string)info.GetValue("Line1", typeof(string));
			this.Line2 = (string)info.GetValue("Line2", typeof(string));
			this.Region = (IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion)info.GetValue("Region", typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion));
			this.Street = (IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet)info.GetValue("Street", typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet));
			this.House = (string)info.GetValue("House", typeof(string));
			this.Building = (string)info.GetValue("Building", typeof(string));
			this.Flat = (string)info.GetValue("Flat", typeof(string));
			this.Entrance = (string)info.GetValue("Entrance", typeof(string));
			this.Floor = (string)info.GetValue("Floor", typeof(string));
			this.Doorphone = (string)info.GetValue("Doorphone", typeof(string));
			this.Index = (string)info.GetValue("Index", typeof(string));
			this.ExternalCartographyId = (string)info.GetValue("ExternalCartographyId", typeof(string));
			this.AdditionalInfo = (string)info.GetValue("AdditionalInfo", typeof(string));
			this.Title = (string)info.GetValue("Title", typeof(string));
			this.Subtitle = (string)info.GetValue("Subtitle", typeof(string));
			// Distance may be null. That null is stored as a null object and comes back as null,
			// not as zero.
			this.Distance = (Nullable<int>)info.GetValue("Distance", typeof(Nullable<int>));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// Address has no Id key. It derives from no entity base, so it is serialized purely by
			// value.
			info.AddValue("Line1", this.Line1);
			info.AddValue("Line2", this.Line2);
			// Region and Street are entity references serialized along with the address. A null in
			// either restores as null.
			info.AddValue("Region", this.Region);
			info.AddValue("Street", this.Street);
			info.AddValue("House", this.House);
			info.AddValue("Building", this.Building);
			info.AddValue("Flat", this.Flat);
			info.AddValue("Entrance", this.Entrance);
			info.AddValue("Floor", this.Floor);
			info.AddValue("Doorphone", this.Doorphone);
			info.AddValue("Index", this.Index);
			info.AddValue("ExternalCartographyId", this.ExternalCartographyId);
			info.AddValue("AdditionalInfo", this.AdditionalInfo);
			info.AddValue("Title", this.Title);
			info.AddValue("Subtitle", this.Subtitle);
			info.AddValue("Distance", this.Distance);
		}
		#endregion

		
	}
	
	/// <summary>
	/// Курьерская служба.
	/// </summary>
	[Serializable]
	internal sealed class ExternalCourierService: IExternalCourierService, System.Runtime.Serialization.ISerializable
	{
		
		/// <summary>
		/// Id starts as Guid.Empty until it is assigned, because this type has no base entity to
		/// supply it.
		/// </summary>
		public ExternalCourierService()
		{
		}
		
		/// <summary>
		/// Идентификатор.
		/// </summary>
		public System.Guid Id
		{
			get;
			set;
		}
		
		/// <summary>
		/// Название.
		/// </summary>
		public string Name
		{
			get;
			set;
		}
		
		/// <summary>
		/// Идентификатор предложения доставки для службы внешнего курьера.
		/// </summary>
		public string DeliveryOfferId
		{
			get;
			set;
		}
		
		/// <summary>
		/// Идентификатор поставщика.
		/// </summary>
		public string ProviderId
		{
			get;
			set;
		}
		
		/// <summary>
		/// Активность.
		/// </summary>
		public bool IsActive
		{
			get;
			set;
		}
		
		/// <summary>
		/// Логотип курьерской службы.
		/// </summary>
		public byte[] Image
		{
			get;
			set;
		}
		
		/// <summary>
		/// Дополнительная информация.
		/// </summary>
		public string AdditionalInfo
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private ExternalCourierService(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			// Id is read first like any other field. There is no base constructor here to take it.
			this.Id = (System.Guid)info.GetValue("Id", typeof(System.Guid));
			this.Name = (string)info.GetValue("Name", typeof(string));
			this.DeliveryOfferId = (string)info.GetValue("DeliveryOfferId", typeof(string));
			this.ProviderId = (string)info.GetValue("ProviderId", typeof(string));
			this.IsActive = (bool)info.GetValue("IsActive", typeof(bool));
			this.Image = (byte[])info.GetValue("Image", typeof(byte[]));
			this.AdditionalInfo = (string)info.GetValue("AdditionalInfo", typeof(string));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// Unlike the entity types, this Id is a plain settable property. It is written and
			// read like any other field rather than being passed to a base constructor.
			info.AddValue("Id", this.Id);
			info.AddValue("Name", this.Name);
			info.AddValue("DeliveryOfferId", this.DeliveryOfferId);
			info.AddValue("ProviderId", this.ProviderId);
			info.AddValue("IsActive", this.IsActive);
			// Image is stored as a byte array, and the receiving side gets its own copy. Changes
			// made there are not seen by the sender.
			info.AddValue("Image", this.Image);
			info.AddValue("AdditionalInfo", this.AdditionalInfo);
		}
		#endregion

		
	}
	
	/// <summary>
	/// Курьер для доставки на внешний курьерской службе.
	/// </summary>
	[Serializable]
	internal sealed class ExternalCourier: IExternalCourier, System.Runtime.Serialization.ISerializable
	{
		
		public ExternalCourier()
		{
		}
		
		/// <summary>
		/// Имя.
		/// </summary>
		public string Name
		{
			get;
			set;
		}
		
		/// <summary>
		/// Телефон.
		/// </summary>
		public string Phone
		{
			get;
			set;
		}
		
		/// <summary>
		/// Комментарий.
		/// </summary>
		public string Comment
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private ExternalCourier(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			// Only Name, Phone and Comment make up the courier's state, and all three may be null.
			this.Name = (string)info.GetValue("Name", typeof(string));
			this.Phone = (string)info.GetValue("Phone", typeof(string));
			this.Comment = (string)info.GetValue("Comment", typeof(string));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// These three keys are the entire stored state. Any property added later must be
			// written here as well as read back.
			info.AddValue("Name", this.Name);
			info.AddValue("Phone", this.Phone);
			info.AddValue("Comment", this.Comment);
		}
		#endregion

		
	}
	
	/// <summary>
	/// Информации о курьерской службе.
	/// </summary>
	[Serializable]
	internal sealed class ExternalCourierServiceData: IExternalCourierServiceData, System.Runtime.Serialization.ISerializable
	{
		
		public ExternalCourierServiceData()
		{
		}
		
		/// <summary>
		/// Курьерская служба.
		/// </summary>
		public IExternalCourierService Service
		{
			get;
			set;
		}
		
		/// <summary>
		/// Курьер для доставки на внешней курьерской службе.
		/// </summary>
		public IExternalCourier Courier
		{
			get;
			set;
		}

		#region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private ExternalCourierServiceData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			// The nested objects are restored by their own deserialization constructors before
			// being assigned here.
			this.Service = (IxteMexApiV9::IxteMex.Api.Data.Brd.IExternalCourierService)info.GetValue("Service", typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IExternalCourierService));
			this.Courier = (IxteMexApiV9::IxteMex.Api.Data.Brd.IExternalCourier)info.GetValue("Courier", typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IExternalCourier));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// Service and Courier are written through their interfaces, so the concrete instances
			// must be serializable. A null in either is kept as null.
			info.AddValue("Service", this.Service);
			info.AddValue("Courier", this.Courier);
		}
		#endregion

		
	}
	
	/// <summary>
	/// Телефон.
	/// </summary>
	[Serializable]
	internal sealed class Phone: IPhone, System.Runtime.Serialization.ISerializable
	{
		
		public Phone()
		{
		}
		
		/// <summary>
		/// Значение.
		/// </summary>
		public string Value
		{
			get;
			set;
		}
		
		/// <summary>
		/// Является ли главным.
		/// </summary>
		public bool IsMain
		{
			get;
			set;
		}

        #region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private Phone(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			// IsMain is stored as bool, so a missing entry fails rather than defaulting to false.
			this.Value = (string)info.GetValue("Value", typeof(string));
			this.IsMain = (bool)info.GetValue("IsMain", typeof(bool));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// Value and IsMain must keep these exact key names to stay readable by the
			// constructor.
			info.AddValue("Value", this.Value);
			info.AddValue("IsMain", this.IsMain);
		}
		#endregion

		
	}
	
	/// <summary>
	/// Электронная почта.
	/// </summary>
	[Serializable]
	internal sealed class Email: IEmail, System.Runtime.Serialization.ISerializable
	{
		
		public Email()
		{
		}
		
		/// <summary>
		/// Адрес.
		/// </summary>
		public string Value
		{
			get;
			set;
		}
		
		/// <summary>
		/// Комментарий.
		/// </summary>
		public string Comment
		{
			get;
			set;
		}
		
		/// <summary>
		/// Является ли основным.
		/// </summary>
		public bool IsMain
		{
			get;
			set;
		}

        #region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private Email(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			// Value, Comment and IsMain must all be present in the stream. GetValue throws on any
			// absent key.
			this.Value = (string)info.GetValue("Value", typeof(string));
			this.Comment = (string)info.GetValue("Comment", typeof(string));
			this.IsMain = (bool)info.GetValue("IsMain", typeof(bool));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// The keys match the constructor reads, and nothing else about the email is kept.
			info.AddValue("Value", this.Value);
			info.AddValue("Comment", this.Comment);
			info.AddValue("IsMain", this.IsMain);
		}
		#endregion

		
	}
	
    /// <summary>
    /// Контрагент - корпоративный клиент.
    /// </summary>
    [Serializable]
	internal sealed class Counteragent: ICounteragent, System.Runtime.Serialization.ISerializable
    {
		
		public Counteragent()
		{
		}
		
		/// <summary>
		/// Наименование (юридическое лицо).
		/// </summary>
		public string Name
		{
			get;
			set;
		}
		
		/// <summary>
		/// ИНН.
		/// </summary>
		public string Code
		{
			get;
			set;
		}
		
		/// <summary>
		/// КПП.
		/// </summary>
		public string AccountingReasonCode
		{
			get;
			set;
		}
		
		/// <summary>
		/// Юридический адрес.
		/// </summary>
		public string Address
		{
			get;
			set;
		}
		
		/// <summary>
		/// Код получателя.
		/// </summary>
		public string RecipientCode
		{
			get;
			set;
		}
		
		/// <summary>
		/// Полный адрес на сервере (Почтовый индекс).
		/// </summary>
		public string FullAddressPostCode
		{
			get;
			set;
		}
		
		/// <summary>
		/// Полный адрес на сервере (Страна).
		/// </summary>
		public string FullAddressCountry
		{
			get;
			set;
		}
		
		/// <summary>
		/// Полный адрес на сервере (Регион).
		/// </summary>
		public string FullAddressRegion
		{
			get;
			set;
		}
		
		/// <summary>
		/// Полный адрес на сервере (Город).
		/// </summary>
		public string FullAddressCity
		{
			get;
			set;
		}
		
		/// <summary>
		/// Полный адрес на сервере (Улица).
		/// </summary>
		public string FullAddressStreet
		{
			get;
			set;
		}
		
		/// <summary>
		/// Полный адрес на сервере (Дом).
		/// </summary>
		public string FullAddressHouse
		{
			get;
			set;
		}
		
		/// <summary>
		/// Код проекта для государственных учреждений.
		/// </summary>
		public string PublicOrganizationProjectCode
		{
			get;
			set;
		}
		
		/// <summary>
		/// Код тендера для государственных учреждений.
		/// </summary>
		public string PublicOrganizationTenderCode
		{
			get;
			set;
		}
		
		/// <summary>
		/// Финансово-ответственное лицо.
		/// </summary>
		public string FinanciallyResponsiblePerson
		{
			get;
			set;
		}

        #region Сериализация

        /// <summary>
        /// Специальный конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация, хранящаяся в специальном SerializationInfo-объекте.</param>
        /// <param name="context">Объект StreamingContext, содержащий источник и цели сериализованного потока.</param>
		private Counteragent(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			// Every counteragent field is a string. A null written on one side is restored as null
			// on the other.
			this.Name = (string)info.GetValue("Name", typeof(string));
			this.Code = (string)info.GetValue("Code", typeof(string));
			this.AccountingReasonCode = (string)info.GetValue("AccountingReasonCode", typeof(string));
			this.Address = (string)info.GetValue("Address", typeof(string));
			this.RecipientCode = (string)info.GetValue("RecipientCode", typeof(string));
			this.FullAddressPostCode = (string)info.GetValue("FullAddressPostCode", typeof(string));
			this.FullAddressCountry = (string)info.GetValue("FullAddressCountry", typeof(string));
			this.FullAddressRegion = (string)info.GetValue("FullAddressRegion", typeof(string));
			this.FullAddressCity = (string)info.GetValue("FullAddressCity", typeof(string));
			this.FullAddressStreet = (string)info.GetValue("FullAddressStreet", typeof(string));
			this.FullAddressHouse = (string)info.GetValue("FullAddressHouse", typeof(string));
			this.PublicOrganizationProjectCode = (string)info.GetValue("PublicOrganizationProjectCode", typeof(string));
			this.PublicOrganizationTenderCode = (string)info.GetValue("PublicOrganizationTenderCode", typeof(string));
			this.FinanciallyResponsiblePerson = (string)info.GetValue("FinanciallyResponsiblePerson", typeof(string));
		}
		
		/// <summary>
		/// Настраивает SerializationInfo объект информацией, требуемой для сериализации этого экземпляра.
		/// </summary>
		/// <param name="info">Добавляемый в объект информации.</param>
		/// <param name="context">Объект StreamingContext с информацией, описывающей источник и цель сериализованного потока.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			
			// The names written here must match the reads in the private constructor one for one,
			// or restoring the object throws.
			info.AddValue("Name", this.Name);
			info.AddValue("Code", this.Code);
			info.AddValue("AccountingReasonCode", this.AccountingReasonCode);
			info.AddValue("Address", this.Address);
			info.AddValue("RecipientCode", this.RecipientCode);
			info.AddValue("FullAddressPostCode", this.FullAddressPostCode);
			info.AddValue("FullAddressCountry", this.FullAddressCountry);
			info.AddValue("FullAddressRegion", this.FullAddressRegion);
			info.AddValue("FullAddressCity", this.FullAddressCity);
			info.AddValue("FullAddressStreet", this.FullAddressStreet);
			info.AddValue("FullAddressHouse", this.FullAddressHouse);
			info.AddValue("PublicOrganizationProjectCode", this.PublicOrganizationProjectCode);
			info.AddValue("PublicOrganizationTenderCode", this.PublicOrganizationTenderCode);
			info.AddValue("FinanciallyResponsiblePerson", this.FinanciallyResponsiblePerson);
		}
		#endregion

		
	}
}
