/*
 * Holds a user's name, whether a session is open, a cell phone and a card string, on top of the
 * Entity Id. GetObjectData writes all five by key, and the private constructor reads them back,
 * passing the Id to the Entity constructor before setting the rest.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V6.Data.Security {
	[Serializable]
	internal sealed class User : Entity, IUser, System.Runtime.Serialization.ISerializable {
		#region constructor

		public User(Guid id) : base(id) {
		}

		#endregion

		#region public properties

		public string Name { get; set; }

		public bool IsSessionOpen { get; set; }

		public string CellPhone { get; set; }

		public string Card { get; set; }

		#endregion

		#region private - serialization

		private User(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid))) {
			Name = (string)info.GetValue("Name", typeof(string));
			// IsSessionOpen is restored as it was at serialization time; nothing here refreshes
			// it.
			IsSessionOpen = (bool)info.GetValue("IsSessionOpen", typeof(bool));
			CellPhone = (string)info.GetValue("CellPhone", typeof(string));
			Card = (string)info.GetValue("Card", typeof(string));
		}

		/// <summary>
		/// Under code access security, the LinkDemand requires the immediate caller to hold the
		/// SerializationFormatter permission before it can link to this method.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("IsSessionOpen", IsSessionOpen);
			info.AddValue("CellPhone", CellPhone);
			info.AddValue("Card", Card);
		}
		
		#endregion
	}
}
