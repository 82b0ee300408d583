/*
 * Describes a guest record and serializes it through ISerializable: names, card number, blacklist
 * state, lists of addresses, phones and emails, links to a marketing source and a counteragent,
 * and dates. The entity id is read from the "Id" entry and passed to the Entity base constructor
 * before the body runs. GetObjectData and the private constructor use the same twenty-two keys,
 * one per property plus Id, and must be kept in step. The class also implements IClientStub, so
 * one object serves both the read interface and the stub interface.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Brd
{
	/// <summary>
	/// Гость
	/// </summary>
	[Serializable]
	internal sealed class Client : Entity, IClient, ISerializable, IEntity, IClientStub
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public Client (Guid id) : base (id)
		{
		}

		/// <summary>
		/// Имя
		/// </summary>
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Фамилия
		/// </summary>
		public string Surname
		{
			get;
			set;
		}

		/// <summary>
		/// Ник
		/// </summary>
		public string Nick
		{
			get;
			set;
		}

		/// <summary>
		/// Комментарий
		/// </summary>
		public string Comment
		{
			get;
			set;
		}

		/// <summary>
		/// Номер карточки
		/// </summary>
		public string CardNumber
		{
			get;
			set;
		}

		/// <summary>
		/// В чёрном списке или нет
		/// </summary>
		public bool InBlacklist
		{
			get;
			set;
		}

		/// <summary>
		/// Причина попадания в черный список
		/// </summary>
		public string BlacklistReason
		{
			get;
			set;
		}

		/// <summary>
		/// Адреса
		/// </summary>
		public IReadOnlyList<IAddress> Addresses { get; internal set; }

		/// <summary>
		/// Номер основного адреса в массиве адресов
		/// </summary>
		public int? MainAddressIndex
		{
			// Null means no main address is marked. With two addresses the meaningful values are 0
			// and 1, and this class leaves keeping the index in that range to its callers.
			get;
			set;
		}

		/// <summary>
		/// Телефоны
		/// </summary>
		public IReadOnlyList<IPhone> Phones { get; internal set; }

		/// <summary>
		/// Email'ы
		/// </summary>
		public IReadOnlyList<IEmail> Emails { get; internal set; }

		/// <summary>
		/// Источник рекламы.
		/// </summary>
		public IMarketingSource MarketingSource
		{
			get;
			set;
		}

		/// <summary>
		/// Идентификатор клиента в braratroNet.
		/// </summary>
		public Guid BraratroNetId
		{
			get;
			set;
		}

		/// <summary>
		/// Идентификатор клиента в braratroBiz.
		/// </summary>
		public Guid BraratroBizId
		{
			get;
			set;
		}
		/// <summary>
		/// Дата создания клиента
		/// </summary>
		public DateTime? DateCreated
		{
			get;
			set;
		}
		
		/// <summary>
		/// Связанный контрагент
		/// </summary>
		public IUser LinkedCounteragent
		{
			get;
			set;
		}

		/// <summary>
		/// Номер перезагрузки сущности 
		/// </summary>
		public int Revision
		{
			// A plain counter that this class only stores and serializes and never increments.
			get;
			set;
		}

		/// <summary>
		/// Получать ли уведомления
		/// </summary>
		public bool ReceivesNotifications
		{
			get;
			set;
		}

		/// <summary>
		/// Дата рождения.
		/// </summary>
		public DateTime? BirthDate
		{
			get;
			set;
		}

		/// <summary>
		/// Дата последнего заказа.
		/// </summary>
		public DateTime? LastOrderDate
		{
			get;
			set;
		}

		/// <summary>
		/// Пол гостя.
		/// </summary>
		public Gender Gender
		{
			get;
			set;
		}

		// десериализационный конструктор
		private Client (SerializationInfo info, StreamingContext context) : base ((Guid)info.GetValue ("Id", typeof (Guid)))
		{
			// SerializationInfo looks entries up by name, so the read order need not match the
			// write order. The key names and types must match, though.
			Name = (string)info.GetValue ("Name", typeof (string));
			Surname = (string)info.GetValue ("Surname", typeof (string));
			Nick = (string)info.GetValue ("Nick", typeof (string));
			Comment = (string)info.GetValue ("Comment", typeof (string));
			CardNumber = (string)info.GetValue ("CardNumber", typeof (string));
			InBlacklist = (bool)info.GetValue ("InBlacklist", typeof (bool));
			BlacklistReason = (string)info.GetValue ("BlacklistReason", typeof (string));
			// The three lists are cast back to IReadOnlyList. The formatter rebuilds whatever
			// concrete list type was written, and that type must itself be serializable, as must
			// each element.
			Addresses = (IReadOnlyList<IAddress>)info.GetValue ("Addresses", typeof (IReadOnlyList<IAddress>));
			// Nullable values are boxed as either null or the underlying value. So (int?) of a
			// stored null gives null, and of a stored 3 gives 3.
			MainAddressIndex = (int?)info.GetValue ("MainAddressIndex", typeof (int?));
			Phones = (IReadOnlyList<IPhone>)info.GetValue ("Phones", typeof (IReadOnlyList<IPhone>));
			Emails = (IReadOnlyList<IEmail>)info.GetValue ("Emails", typeof (IReadOnlyList<IEmail>));
			MarketingSource = (IMarketingSource)info.GetValue ("MarketingSource", typeof (IMarketingSource));
			BraratroNetId = (Guid)info.GetValue ("BraratroNetId", typeof (Guid));
			BraratroBizId = (Guid)info.GetValue ("BraratroBizId", typeof (Guid));
			DateCreated = (DateTime?)info.GetValue ("DateCreated", typeof (DateTime?));
			// LinkedCounteragent is read through the IUser interface, so whatever object was
			// written is restored, or null when none was linked.
			LinkedCounteragent = (IUser)info.GetValue("LinkedCounteragent", typeof(IUser));
			Revision = (int)info.GetValue ("Revision", typeof (int));
			ReceivesNotifications = (bool)info.GetValue("ReceivesNotifications", typeof(bool));
			BirthDate = (DateTime?)info.GetValue("BirthDate", typeof(DateTime?));
			LastOrderDate = (DateTime?)info.GetValue("LastOrderDate", typeof(DateTime?));
			Gender = (Gender)info.GetValue("Gender", typeof(Gender));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Fails fast on a null info before any value is added.
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Surname", Surname);
			info.AddValue("Nick", Nick);
			info.AddValue("Comment", Comment);
			info.AddValue("CardNumber", CardNumber);
			info.AddValue("InBlacklist", InBlacklist);
			info.AddValue("BlacklistReason", BlacklistReason);
			// Lists are added as object references. A null list is written as null and read back
			// as null.
			info.AddValue("Addresses", Addresses);
			info.AddValue("MainAddressIndex", MainAddressIndex);
			info.AddValue("Phones", Phones);
			info.AddValue("Emails", Emails);
			info.AddValue("MarketingSource", MarketingSource);
			info.AddValue("BraratroNetId", BraratroNetId);
			info.AddValue("BraratroBizId", BraratroBizId);
			info.AddValue("DateCreated", DateCreated);
			info.AddValue("LinkedCounteragent", LinkedCounteragent);
			info.AddValue("Revision", Revision);
			info.AddValue("ReceivesNotifications", ReceivesNotifications);
			info.AddValue("BirthDate", BirthDate);
			info.AddValue("LastOrderDate", LastOrderDate);
			info.AddValue("Gender", Gender);
		}
	}
}
