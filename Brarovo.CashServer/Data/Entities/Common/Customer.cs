using System;
using System.Collections.Generic;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.EntityBuilders.Common;

namespace Brarovo.CashServer.Data.Entities.Common
{
	/// <summary>
	/// Покупатель.
	/// </summary>
	[Table(Name = "Customers")]
	[GenerateAdoNetHelpers(UseBuilder = true)]
	public sealed class Customer : CommonEntity, ICustomerEntity
	{
		/// <summary>
		/// Создать покупателя для LINQ.
		/// </summary>
		private Customer() { }

		/// <summary>
		/// Создает экземпляр.
		/// </summary>
		public Customer(
			Guid id, long timestamp, Guid timestampId, bool isDeleted, bool isKnownToRms, string name, string surname, string nick, string comment, string cardNumber,
			IUser linkedCounteragent, Counteragent counteragent, Guid braratroBizId, bool inBlackList, string blackListReason, DateTime? dateCreated, IMarketingSource marketingSource,
			DateTime? lastOrderDate, DateTime? birthDate, Gender gender, IEnumerable<Email> emails, IEnumerable<Address> addresses, IEnumerable<Phone> phones,
			bool receivesOrderStatusNotifications, bool receivesLoyaltySystemNotifications, bool receivesPromotionalNotifications,
			bool? personalDataConsent, PersonalDataStatus personalDataStatus, DateTime? consentDateFrom, DateTime? consentDateTo, DateTime? processingDateFrom, DateTime? processingDateTo)
		{
			// Only name, emails, addresses and phones are checked for null here; surname, nick,
			// comment, card number, counteragents and marketing source may all be null, matching
			// their nullable columns.
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			// The three contact lists must be non-null because they are normalized below; an empty
			// sequence is accepted and yields an empty list.
			if (emails == null)
			{
				throw new ArgumentNullException("emails");
			}
			if (addresses == null)
			{
				throw new ArgumentNullException("addresses");
			}
			if (phones == null)
			{
				throw new ArgumentNullException("phones");
			}

			// The remaining assignments copy arguments as given, with no range or consistency
			// checks: consent and processing date ranges are not compared, and the blacklist
			// reason is kept even when InBlackList is false.
			Id = id;
			// LocalRevision is not set by this constructor, so it keeps the int default of zero,
			// unlike Street, which starts new rows at minus one.
			Timestamp = timestamp;
			TimestampId = timestampId;
			IsDeleted = isDeleted;
			IsKnownToRms = isKnownToRms;
			Name = name;
			Surname = surname;
			Nick = nick;
			Comment = comment;
			CardNumber = cardNumber;
			// LinkedCounteragent is mapped to a column, while Counteragent has no Column attribute
			// and has a public setter, so it is not stored with this row.
			LinkedCounteragent = linkedCounteragent;
			Counteragent = counteragent;
			BraratroBizId = braratroBizId;
			InBlackList = inBlackList;
			BlackListReason = blackListReason;
			DateCreated = dateCreated;
			MarketingSource = marketingSource;
			LastOrderDate = lastOrderDate;
			BirthDate = birthDate;
			Gender = gender;
			// Normalize turns each incoming sequence into the read-only list exposed by the
			// property, so the entity does not hand out the caller's enumerable.
			Emails = emails.Normalize();
			Addresses = addresses.Normalize();
			Phones = phones.Normalize();
			ReceivesOrderStatusNotifications = receivesOrderStatusNotifications;
			ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications;
			ReceivesPromotionalNotifications = receivesPromotionalNotifications;
			PersonalDataConsent = personalDataConsent;
			PersonalDataStatus = personalDataStatus;
			ConsentDateFrom = consentDateFrom;
			ConsentDateTo = consentDateTo;
			ProcessingDateFrom = processingDateFrom;
			ProcessingDateTo = processingDateTo;
		}

		/// <inheritdoc />
		[Column(IsPrimaryKey = true)]
		[AdoNetCompoundColumn(IsPrimaryKey = true)]
		public override Guid Id { get; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		public override int LocalRevision { get; protected set; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		public override long Timestamp { get; protected set; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		[AdoNetCompoundColumn(CanBeNull = false)]
		public override Guid TimestampId { get; protected set; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		public override bool IsDeleted { get; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		public override bool IsKnownToRms { get; protected set; }

		/// <summary>
		/// Имя.
		/// </summary>
		[Column(Length = 255, CanBeNull = true)]
		public string Name { get; }

		/// <summary>
		/// Фамилия.
		/// </summary>
		[Column(Length = 255, CanBeNull = true)]
		public string Surname { get; }

		/// <summary>
		/// Отображаемое имя.
		/// </summary>
		[Column(Length = 255, CanBeNull = true)]
		public string Nick { get; }

		/// <summary>
		/// Комментарий.
		/// </summary>
		[Column(Length = 500, CanBeNull = true)]
		public string Comment { get; }

		/// <summary>
		/// Номер карты лояльности.
		/// </summary>
		[Column(Length = 255, CanBeNull = true)]
		public string CardNumber { get; }

		/// <summary>
		/// Связанный контрагент.
		/// </summary>
		[Column(CanBeNull = true)]
		[AdoNetCompoundColumn(CanBeNull = true)]
		[MemberMapper(typeof(IUser))]
		public IUser LinkedCounteragent { get; }

		/// <summary>
		/// Тип контрагента.
		/// </summary>
		public Counteragent Counteragent { get; set; }

		/// <summary>
		/// Идентификатор связанного объекта из braratroBiz.
		/// </summary>
		[Column(CanBeNull = false)]
		[AdoNetCompoundColumn(CanBeNull = false)]
		public Guid BraratroBizId { get; }

		/// <summary>
		/// Находится в черном списке?
		/// </summary>
		[Column(CanBeNull = false)]
		public bool InBlackList { get; }

		/// <summary>
		/// Причина нахождения в черном списке.
		/// </summary>
		[Column(Length = 500, CanBeNull = true)]
		public string BlackListReason { get; }

		/// <summary>
		/// Дата создания.
		/// </summary>
		[Column(CanBeNull = true)]
		public DateTime? DateCreated { get; }

		/// <summary>
		/// Откуда узнали о нас?.
		/// </summary>
		[Column(CanBeNull = true, Name = nameof(MarketingSource) + "Id")]
		[AdoNetCompoundColumn(CanBeNull = true, Name = nameof(MarketingSource) + "Id")]
		[MemberMapper(typeof(IMarketingSource))]
		public IMarketingSource MarketingSource { get; }

		/// <summary>
		/// Дата последнего заказа.
		/// </summary>
		[Column(CanBeNull = true)]
		public DateTime? LastOrderDate { get; }

		/// <summary>
		/// День рождения.
		/// </summary>
		[Column(CanBeNull = true)]
		public DateTime? BirthDate { get; }

		/// <summary>
		/// Пол.
		/// </summary>
		[Column]
		public Gender Gender { get; }

		#region Адреса и электронные почты
		/// <summary>
		/// Список адресов.
		/// </summary>
		public IReadOnlyList<Address> Addresses { get; }

		/// <summary>
		/// Телефоны
		/// </summary>
		public IReadOnlyList<Phone> Phones { get; }

		/// <summary>
		/// Список электронных почт.
		/// </summary>
		public IReadOnlyList<Email> Emails { get; }
		#endregion

		/// <summary>
		/// Получать уведомления о состоянии заказа?
		/// </summary>
		
		[Column(CanBeNull = false)]
		public bool ReceivesOrderStatusNotifications { get; }

		/// <summary>
		/// Получать уведомления о состоянии счета?
		/// </summary>	
		[Column(CanBeNull = false)]
		public bool ReceivesLoyaltySystemNotifications { get; }

		/// <summary>
		/// Получать рекламу?
		/// </summary>
		[Column(CanBeNull = false)]
		public bool ReceivesPromotionalNotifications { get; }

		/// <summary>
		/// Даёт ли клиент согласие на обработку персональных данных?
		/// </summary>
		[Column(CanBeNull = true)]
		public bool? PersonalDataConsent { get; }

		/// <summary>
		/// Дата, с которой клиент даёт согласие на обработку персональных данных (только date часть).
		/// </summary>
		[Column(CanBeNull = true)]
		public DateTime? ConsentDateFrom { get; }

		/// <summary>
		/// Дата, до которой клиент даёт согласие на обработку персональных данных (только date часть).
		/// </summary>
		[Column(CanBeNull = true)]
		public DateTime? ConsentDateTo { get; }

		/// <summary>
		/// Дата, с которой клиент даёт согласие на обработку полученных от него данных о заказах без идентификации личности (только date часть).
		/// </summary>
		[Column(CanBeNull = true)]
		public DateTime? ProcessingDateFrom { get; }

		/// <summary>
		/// Дата, до которой клиент даёт согласие на обработку полученных от него данных о заказах без идентификации личности (только date часть).
		/// </summary>
		[Column(CanBeNull = true)]
		public DateTime? ProcessingDateTo { get; }

		/// <summary>
		/// Статус согласия.
		/// </summary>
		[Column(CanBeNull = false)]
		public PersonalDataStatus PersonalDataStatus { get; }

		/// <inheritdoc />
		public ICustomerBuilder CreateBuilder() => new CustomerBuilder(this);
	}
}
