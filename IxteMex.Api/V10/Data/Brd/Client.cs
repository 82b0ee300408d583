/*
 * Holds one client record as a bag of properties and makes it round-trip through .NET runtime
 * serialization. Its identity comes from the Entity base through the Guid constructor, and every
 * other value is an auto-property that can be set freely. GetObjectData writes each property into
 * SerializationInfo under a key equal to the property name. The private serialization constructor
 * reads the same keys back: Id first to build the base, then the rest. Addresses, phones, emails,
 * the marketing source and the counteragent go to the formatter as object references, so their own
 * serialization runs inside this one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
	internal sealed class Client : IxteMex.Api.Data.Entity, IClient, ISerializable, IxteMex.Api.Data.Common.IEntity, IxteMex.Api.Data.Common.IVersionedEntity, IxteMex.Api.Editors.Stubs.IClientStub
	{
        /// <summary>
        /// The id goes straight to the Entity base. All other properties start at their defaults
        /// (null, false, 0) until they are set.
        /// </summary>
        public Client(System.Guid id) : base(id)
        {
		}
		
		public string Name
		{
			get;
			set;
		}
		
		public string Surname
		{
			get;
			set;
		}
		
		public string Nick
		{
			get;
			set;
		}
		
		public string Comment
		{
			get;
			set;
		}
		
		public string CardNumber
		{
			get;
			set;
		}
		
		public bool InBlacklist
		{
			get;
			set;
		}
		
		public string BlacklistReason
		{
			get;
			set;
		}
		
		/// <summary>
		/// Only code in this assembly can replace the list, and outside callers see it as
		/// read-only. If it is never assigned it stays null, and a null list is written and read
		/// back as null.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Brd.IAddress> Addresses
		{
			get;
			internal set;
		}
		
		/// <summary>
		/// Nullable so that "no main address" can be stored. This class keeps the value as given
		/// and never compares it with the length of Addresses.
		/// </summary>
		public System.Nullable<int> MainAddressIndex
		{
			get;
			set;
		}
		
		public System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Brd.IPhone> Phones
		{
			get;
			internal set;
		}
		
		public System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Brd.IEmail> Emails
		{
			get;
			internal set;
		}
		
		public IxteMex.Api.Data.Brd.IMarketingSource MarketingSource
		{
			get;
			set;
		}
		
		public System.Guid BraratroBizId
		{
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> DateCreated
		{
			get;
			set;
		}
		
		public IxteMex.Api.Data.Security.IUser LinkedCounteragent
		{
			get;
			set;
		}
		
		/// <summary>
		/// Revision is plain data here. This class never changes it when other properties are set.
		/// </summary>
		public int Revision
		{
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> BirthDate
		{
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> LastOrderDate
		{
			get;
			set;
		}
		
		public IxteMex.Api.Data.Brd.Gender Gender
		{
			get;
			set;
		}
		
		public System.Nullable<bool> PersonalDataConsent
		{
			get;
			set;
		}
		
		public bool ReceivesOrderStatusNotifications
		{
			get;
			set;
		}
		
		public bool ReceivesLoyaltySystemNotifications
		{
			get;
			set;
		}
		
		public bool ReceivesPromotionalNotifications
		{
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> ConsentDateTo
		{
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> ConsentDateFrom
		{
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> ProcessingDateFrom
		{
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> ProcessingDateTo
		{
			get;
			set;
		}
		
		public IxteMex.Api.Data.Brd.ICounteragent Counteragent
		{
			get;
			set;
		}

		/// <summary>
		/// The formatter calls this during deserialization; application code does not. Chaining to
		/// this(id) reads the Id key first, so the Entity base has its identity before any property
		/// is filled. Each GetValue throws SerializationException if its key is absent. Adding a
		/// property therefore means adding it both here and in GetObjectData, under the same name.
		/// </summary>
		private Client(SerializationInfo info, StreamingContext context) : this((System.Guid)info.GetValue("Id", typeof(System.Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Surname = (string)info.GetValue("Surname", typeof(string));
			Nick = (string)info.GetValue("Nick", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			CardNumber = (string)info.GetValue("CardNumber", typeof(string));
			InBlacklist = (bool)info.GetValue("InBlacklist", typeof(bool));
			BlacklistReason = (string)info.GetValue("BlacklistReason", typeof(string));
			// The list comes back as whatever list object was written, with its items, because the
			// formatter restores the whole object graph. The cast only fails if that stored object
			// does not implement IReadOnlyList of IAddress.
			Addresses = (System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Brd.IAddress>)info.GetValue("Addresses", typeof(System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Brd.IAddress>));
			// A stored null comes back as null, and the cast to int? keeps it null. A stored 2
			// comes back as 2.
			MainAddressIndex = (System.Nullable<int>)info.GetValue("MainAddressIndex", typeof(System.Nullable<int>));
			Phones = (System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Brd.IPhone>)info.GetValue("Phones", typeof(System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Brd.IPhone>));
			Emails = (System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Brd.IEmail>)info.GetValue("Emails", typeof(System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Brd.IEmail>));
			MarketingSource = (IxteMex.Api.Data.Brd.IMarketingSource)info.GetValue("MarketingSource", typeof(IxteMex.Api.Data.Brd.IMarketingSource));
			BraratroBizId = (System.Guid)info.GetValue("BraratroBizId", typeof(System.Guid));
			DateCreated = (System.Nullable<System.DateTime>)info.GetValue("DateCreated", typeof(System.Nullable<System.DateTime>));
			LinkedCounteragent = (IxteMex.Api.Data.Security.IUser)info.GetValue("LinkedCounteragent", typeof(IxteMex.Api.Data.Security.IUser));
			Revision = (int)info.GetValue("Revision", typeof(int));
			BirthDate = (System.Nullable<System.DateTime>)info.GetValue("BirthDate", typeof(System.Nullable<System.DateTime>));
			LastOrderDate = (System.Nullable<System.DateTime>)info.GetValue("LastOrderDate", typeof(System.Nullable<System.DateTime>));
			Gender = (IxteMex.Api.Data.Brd.Gender)info.GetValue("Gender", typeof(IxteMex.Api.Data.Brd.Gender));
			PersonalDataConsent = (System.Nullable<bool>)info.GetValue("PersonalDataConsent", typeof(System.Nullable<bool>));
			ReceivesOrderStatusNotifications = (bool)info.GetValue("ReceivesOrderStatusNotifications", typeof(bool));
			ReceivesLoyaltySystemNotifications = (bool)info.GetValue("ReceivesLoyaltySystemNotifications", typeof(bool));
			ReceivesPromotionalNotifications = (bool)info.GetValue("ReceivesPromotionalNotifications", typeof(bool));
			ConsentDateTo = (System.Nullable<System.DateTime>)info.GetValue("ConsentDateTo", typeof(System.Nullable<System.DateTime>));
			ConsentDateFrom = (System.Nullable<System.DateTime>)info.GetValue("ConsentDateFrom", typeof(System.Nullable<System.DateTime>));
			ProcessingDateFrom = (System.Nullable<System.DateTime>)info.GetValue("ProcessingDateFrom", typeof(System.Nullable<System.DateTime>));
			ProcessingDateTo = (System.Nullable<System.DateTime>)info.GetValue("ProcessingDateTo", typeof(System.Nullable<System.DateTime>));
			Counteragent = (IxteMex.Api.Data.Brd.ICounteragent)info.GetValue("Counteragent", typeof(IxteMex.Api.Data.Brd.ICounteragent));
		}
		/// <summary>
		/// The LinkDemand requires the immediate caller to hold the serialization formatter
		/// permission wherever code access security is enforced.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Rejects a null info before any AddValue call, so the caller gets an
			// ArgumentNullException naming the parameter.
			if (info == null)
				throw new System.ArgumentNullException("info");
			// SerializationInfo looks values up by name, so the order of these calls need not
			// match the reads in the constructor. Each key may be added only once, because a
			// duplicate AddValue throws SerializationException. Id is taken from the Entity base
			// so that the constructor can rebuild the base from it.
			info.AddValue("Id", this.Id);
			info.AddValue("Name", this.Name);
			info.AddValue("Surname", this.Surname);
			info.AddValue("Nick", this.Nick);
			info.AddValue("Comment", this.Comment);
			info.AddValue("CardNumber", this.CardNumber);
			info.AddValue("InBlacklist", this.InBlacklist);
			info.AddValue("BlacklistReason", this.BlacklistReason);
			info.AddValue("Addresses", this.Addresses);
			info.AddValue("MainAddressIndex", this.MainAddressIndex);
			info.AddValue("Phones", this.Phones);
			info.AddValue("Emails", this.Emails);
			info.AddValue("MarketingSource", this.MarketingSource);
			info.AddValue("BraratroBizId", this.BraratroBizId);
			info.AddValue("DateCreated", this.DateCreated);
			info.AddValue("LinkedCounteragent", this.LinkedCounteragent);
			info.AddValue("Revision", this.Revision);
			info.AddValue("BirthDate", this.BirthDate);
			info.AddValue("LastOrderDate", this.LastOrderDate);
			info.AddValue("Gender", this.Gender);
			info.AddValue("PersonalDataConsent", this.PersonalDataConsent);
			info.AddValue("ReceivesOrderStatusNotifications", this.ReceivesOrderStatusNotifications);
			info.AddValue("ReceivesLoyaltySystemNotifications", this.ReceivesLoyaltySystemNotifications);
			info.AddValue("ReceivesPromotionalNotifications", this.ReceivesPromotionalNotifications);
			info.AddValue("ConsentDateTo", this.ConsentDateTo);
			info.AddValue("ConsentDateFrom", this.ConsentDateFrom);
			info.AddValue("ProcessingDateFrom", this.ProcessingDateFrom);
			info.AddValue("ProcessingDateTo", this.ProcessingDateTo);
			info.AddValue("Counteragent", this.Counteragent);
		}

		/// <summary>
		/// Explicit implementation: callers that reach the object through IEntity get the Entity
		/// base Id, which is the same value serialized under the Id key.
		/// </summary>
		System.Guid IxteMex.Api.Data.Common.IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
