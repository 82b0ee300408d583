/*
 * Represents an extra currency entity with an ISO name, two short names and a display flag. It
 * round-trips through ISerializable under the keys Id, IsoName, ShortNameForGui, ShortName and
 * ShowCurrency.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace IxteMex.Api.V10Preview2.Data.Payments
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	sealed class AdditionalCurrency : IxteMex.Api.Data.Entity, IAdditionalCurrency, ISerializable, IEntity
	{
		public AdditionalCurrency(Guid id) : base(id)
		{
		}

		public string IsoName { get; set; }

		/// <summary>
		/// Stored separately from ShortName; the class never derives one name from the other.
		/// </summary>
		public String ShortNameForGui { get; set; }

		public string ShortName { get; set; }

		public bool ShowCurrency { get; set; }

		/// <summary>
		/// Keys are read in the order they were written, but SerializationInfo looks them up by
		/// name, so the order does not have to match.
		/// </summary>
		private AdditionalCurrency(SerializationInfo info, StreamingContext context) :
		    base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			IsoName = (string)info.GetValue("IsoName", typeof(string));
			ShortNameForGui = (string)info.GetValue("ShortNameForGui", typeof(string));
			ShortName = (string)info.GetValue("ShortName", typeof(string));
			ShowCurrency = (bool)info.GetValue("ShowCurrency", typeof(bool));
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("IsoName", IsoName);
			info.AddValue("ShortNameForGui", ShortNameForGui);
			info.AddValue("ShortName", ShortName);
			info.AddValue("ShowCurrency", ShowCurrency);
		}

    }
}
