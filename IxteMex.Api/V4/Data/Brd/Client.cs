/*
 * Holds a client record keyed by a Guid from the Entity base. It carries personal and blacklist
 * fields, three contact lists, references to other records and a revision counter. The public
 * constructor needs the id and starts the lists empty. The private constructor rebuilds every
 * value, id included, from the keys GetObjectData writes, so both methods must name the same keys
 * with the same types.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;

namespace IxteMex.Api.V4.Data.Brd
{
	[Serializable]
	internal sealed class Client : IxteMex.Api.Data.Entity, IClient, ISerializable
	{
		public Client(Guid id)
			: base(id)
		{
			// Outside deserialization these lists are never reassigned, so any code holding a
			// reference sees later additions.
			Addresses = new List<IAddress>();
			Phones = new List<IPhone>();
			Emails = new List<IEmail>();
		}

		// IClient

		public string Name { get; set; }

		public string Surname { get; set; }

		public string Nick { get; set; }

		public string Comment { get; set; }

		public string CardNumber { get; set; }

		public bool InBlacklist { get; set; }

		public string BlacklistReason { get; set; }

		public List<IAddress> Addresses { get; private set; }

		/// <summary>
		/// Nothing here ties this index to Addresses.Count, so a value of 3 with two addresses is
		/// kept as is.
		/// </summary>
		public int? MainAddressIndex { get; set; }

		public List<IPhone> Phones { get; private set; }

		public List<IEmail> Emails { get; private set; }

		public IMarketingSource MarketingSource { get; set; }

		public Guid BraratroNetId { get; set; }

		public Guid BraratroBizId { get; set; }

		public DateTime? DateCreated { get; set; }

		public IUser LinkedCounteragent { get; set; }

		public int Revision { get; set; }

		// ISerializable

		private Client(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The id was already read in the base initializer, which runs before this body. The
			// remaining keys can be read in any order, since SerializationInfo looks them up by
			// name.
			Name = (string)info.GetValue("Name", typeof(string));
			Surname = (string)info.GetValue("Surname", typeof(string));
			Nick = (string)info.GetValue("Nick", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			CardNumber = (string)info.GetValue("CardNumber", typeof(string));
			InBlacklist = (bool)info.GetValue("InBlacklist", typeof(bool));
			BlacklistReason = (string)info.GetValue("BlacklistReason", typeof(string));
			Addresses = (List<IAddress>)info.GetValue("Addresses", typeof(List<IAddress>));
			// Nullable members are requested as int? and DateTime?, so a stored null comes back as
			// null.
			MainAddressIndex = (int?)info.GetValue("MainAddressIndex", typeof(int?));
			Phones = (List<IPhone>)info.GetValue("Phones", typeof(List<IPhone>));
			Emails = (List<IEmail>)info.GetValue("Emails", typeof(List<IEmail>));
			MarketingSource = (IMarketingSource)info.GetValue("MarketingSource", typeof(IMarketingSource));
			BraratroNetId = (Guid)info.GetValue("BraratroNetId", typeof(Guid));
			BraratroBizId = (Guid)info.GetValue("BraratroBizId", typeof(Guid));
			DateCreated = (DateTime?)info.GetValue("DateCreated", typeof(DateTime?));
			LinkedCounteragent = (IUser)info.GetValue("LinkedCounteragent", typeof(IUser));
			Revision = (int)info.GetValue("Revision", typeof(int));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			// Id comes from the Entity base and is written so the private constructor can pass it
			// to base. Without this key, that lookup throws SerializationException.
			info.AddValue("Id", Id);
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
			info.AddValue("BraratroNetId", BraratroNetId);
			info.AddValue("BraratroBizId", BraratroBizId);
			info.AddValue("DateCreated", DateCreated);
			info.AddValue("LinkedCounteragent", LinkedCounteragent);
			info.AddValue("Revision", Revision);
		}
	}
}
