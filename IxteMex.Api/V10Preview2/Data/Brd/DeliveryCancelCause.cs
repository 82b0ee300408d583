/*
 * Represents a named delivery cancellation cause keyed by a Guid. It round-trips itself through
 * ISerializable using the keys Id and Name, which the writer and the reader must keep identical.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	sealed class DeliveryCancelCause : IxteMex.Api.Data.Entity, IDeliveryCancelCause, ISerializable, IEntity
	{
		public DeliveryCancelCause(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		/// <summary>
		/// Id is taken first, in the base call, because the Entity base needs it before Name is
		/// set.
		/// </summary>
		private DeliveryCancelCause(SerializationInfo info, StreamingContext context) :
		    base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

    }
}
