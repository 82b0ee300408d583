/*
 * Holds one client's data as plain settable properties and makes it round-trip through .NET
 * serialization by hand. GetObjectData writes the id and every property under a string key. The
 * private constructor reads the same keys back, handing the id to the Entity base constructor
 * before the body assigns the rest. The two lists of keys must stay in step, because
 * SerializationInfo.GetValue throws when a requested key is absent. IEntity.Id is answered from
 * the base class id, so the identity is fixed at construction.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Data.Brd
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV9::IxteMex.Api.Data.Brd;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Security;
	using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

	/// <summary>
	/// The attribute is still required alongside ISerializable; with it, the formatter calls
	/// GetObjectData and the private constructor instead of copying fields itself.
	/// </summary>
	[Serializable]
	internal sealed class Client : Entity, IClient, ISerializable, IClientStub
	{
		#region Constructors

		/// <summary>
		/// Builds a client with only its id; every other property keeps its default (null, false, 0
		/// or the zero value of Gender) until it is assigned.
		/// </summary>
		public Client(Guid id) : base(id)
		{
		}

		/// <summary>
		/// The formatter calls this constructor during deserialization. The id is read in the base
		/// initializer because the base constructor runs before this body. Each key and cast type
		/// here must match what GetObjectData wrote.
		/// </summary>
		private Client(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Surname = (string)info.GetValue("Surname", typeof(string));
			Nick = (string)info.GetValue("Nick", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			CardNumber = (string)info.GetValue("CardNumber", typeof(string));
			InBlacklist = (bool)info.GetValue("InBlacklist", typeof(bool));
			BlacklistReason = (string)info.GetValue("BlacklistReason", typeof(string));
			// The list is restored as the single object the formatter rebuilt, so its runtime type
			// and its items must themselves have been serializable.
			Addresses = (IReadOnlyList<IAddress>)info.GetValue("Addresses", typeof(IReadOnlyList<IAddress>));
			// A null index was written as a null object, and the cast to int? restores it as null;
			// the value is not checked against the length of Addresses.
			MainAddressIndex = (int?)info.GetValue("MainAddressIndex", typeof(int?));
			Phones = (IReadOnlyList<IPhone>)info.GetValue("Phones", typeof(IReadOnlyList<IPhone>));
			Emails = (IReadOnlyList<IEmail>)info.GetValue("Emails", typeof(IReadOnlyList<IEmail>));
			MarketingSource = (IMarketingSource)info.GetValue("MarketingSource", typeof(IMarketingSource));
			BraratroBizId = (Guid)info.GetValue("BraratroBizId", typeof(Guid));
			DateCreated = (DateTime?)info.GetValue("DateCreated", typeof(DateTime?));
			LinkedCounteragent = (IUser)info.GetValue("LinkedCounteragent", typeof(IUser));
			Revision = (int)info.GetValue("Revision", typeof(int));
			BirthDate = (DateTime?)info.GetValue("BirthDate", typeof(DateTime?));
			LastOrderDate = (DateTime?)info.GetValue("LastOrderDate", typeof(DateTime?));
			Gender = (Gender)info.GetValue("Gender", typeof(Gender));
			PersonalDataConsent = (bool?)info.GetValue("PersonalDataConsent", typeof(bool?));
			ReceivesOrderStatusNotifications = (bool)info.GetValue("ReceivesOrderStatusNotifications", typeof(bool));
			ReceivesLoyaltySystemNotifications = (bool)info.GetValue("ReceivesLoyaltySystemNotifications", typeof(bool));
			ReceivesPromotionalNotifications = (bool)info.GetValue("ReceivesPromotionalNotifications", typeof(bool));
			ConsentDateTo = (DateTime?)info.GetValue("ConsentDateTo", typeof(DateTime?));
			ConsentDateFrom = (DateTime?)info.GetValue("ConsentDateFrom", typeof(DateTime?));
			ProcessingDateFrom = (DateTime?)info.GetValue("ProcessingDateFrom", typeof(DateTime?));
			ProcessingDateTo = (DateTime?)info.GetValue("ProcessingDateTo", typeof(DateTime?));
			Counteragent = (ICounteragent)info.GetValue("Counteragent", typeof(ICounteragent));
		}

		#endregion

		#region Public properties

		public string Name { get; set; }

		public string Surname { get; set; }

		public string Nick { get; set; }

		public string Comment { get; set; }

		public string CardNumber { get; set; }

		public bool InBlacklist { get; set; }

		public string BlacklistReason { get; set; }

		/// <summary>
		/// Only code in this assembly can replace the list; outside callers reach it through the
		/// read-only interface.
		/// </summary>
		public IReadOnlyList<IAddress> Addresses { get; internal set; }

		public int? MainAddressIndex { get; set; }

		public IReadOnlyList<IPhone> Phones { get; internal set; }

		public IReadOnlyList<IEmail> Emails { get; internal set; }

		public IMarketingSource MarketingSource { get; set; }

		public Guid BraratroBizId { get; set; }

		public DateTime? DateCreated { get; set; }

		public IUser LinkedCounteragent { get; set; }

		public int Revision { get; set; }

		public DateTime? BirthDate { get; set; }

		public DateTime? LastOrderDate { get; set; }

		public Gender Gender { get; set; }

		public bool? PersonalDataConsent { get; set; }

		public bool ReceivesOrderStatusNotifications { get; set; }

		public bool ReceivesLoyaltySystemNotifications { get; set; }

		public bool ReceivesPromotionalNotifications { get; set; }

		public DateTime? ConsentDateTo { get; set; }

		public DateTime? ConsentDateFrom { get; set; }

		public DateTime? ProcessingDateFrom { get; set; }

		public DateTime? ProcessingDateTo { get; set; }

		public ICounteragent Counteragent { get; set; }

		#endregion Public properties

		#region Serialization

		/// <summary>
		/// LinkDemand limits the immediate caller to code holding serialization-formatter
		/// permission, where code access security applies.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// Values are found by key, so the order of these calls need not mirror the
			// constructor; only the key strings and the value types must agree.
			info.AddValue("Id", base.Id);
			info.AddValue("Name", Name);
			info.AddValue("Surname", Surname);
			info.AddValue("Nick", Nick);
			info.AddValue("Comment", Comment);
			info.AddValue("CardNumber", CardNumber);
			info.AddValue("InBlacklist", InBlacklist);
			info.AddValue("BlacklistReason", BlacklistReason);
			info.AddValue("Addresses", Addresses);
			info.AddValue("MainAddressIndex", MainAddressIndex);
			info.AddValue("Phones", Phones);
			info.AddValue("Emails", Emails);
			info.AddValue("MarketingSource", MarketingSource);
			info.AddValue("BraratroBizId", BraratroBizId);
			info.AddValue("DateCreated", DateCreated);
			info.AddValue("LinkedCounteragent", LinkedCounteragent);
			info.AddValue("Revision", Revision);
			info.AddValue("BirthDate", BirthDate);
			info.AddValue("LastOrderDate", LastOrderDate);
			info.AddValue("Gender", Gender);
			info.AddValue("PersonalDataConsent", PersonalDataConsent);
			info.AddValue("ReceivesOrderStatusNotifications", ReceivesOrderStatusNotifications);
			info.AddValue("ReceivesLoyaltySystemNotifications", ReceivesLoyaltySystemNotifications);
			info.AddValue("ReceivesPromotionalNotifications", ReceivesPromotionalNotifications);
			info.AddValue("ConsentDateTo", ConsentDateTo);
			info.AddValue("ConsentDateFrom", ConsentDateFrom);
			info.AddValue("ProcessingDateFrom", ProcessingDateFrom);
			info.AddValue("ProcessingDateTo", ProcessingDateTo);
			info.AddValue("Counteragent", Counteragent);
		}

		#endregion Serialization

		/// <summary>
		/// Implemented explicitly so that IEntity.Id returns the id held by the Entity base, the
		/// same value written under the Id key.
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
