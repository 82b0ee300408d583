/*
 * Holds an API user's identity, contact and tax fields, session state and public external data,
 * and serializes them through ISerializable. GetObjectData writes each property under a key equal
 * to its name, and the private constructor reads the same twelve keys, passing Id to the Entity
 * base first. Any added or renamed property needs matching entries in both methods, because data
 * missing one of the keys makes deserialization throw.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V9.Data.Security
{
	/// <summary>
	/// Represents the API user. API user has names and identifier
	/// </summary>
	[Serializable]
	internal sealed class User : Entity, IUser, System.Runtime.Serialization.ISerializable, IEntity
	{
		public User (Guid id) : base (id)
		{
		}

		private User(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			// Type is stored as a boxed UserType enum and unboxed from the same key.
			Type = (UserType) info.GetValue ("Type", typeof (UserType));
			IsSessionOpen = (bool)info.GetValue("IsSessionOpen", typeof(bool));
			CellPhone = info.GetString ("CellPhone");
			Card = info.GetString ("Card");
			Code = info.GetString ("Code");
			TaxpayerId = info.GetString ("TaxpayerId");
			InsuranceNumber = info.GetString ("InsuranceNumber");
			AccountingReasonCode = info.GetString ("AccountingReasonCode");
			AssignedToCurrentDepartment = info.GetBoolean ("AssignedToCurrentDepartment");
			// The property initializer runs first, but this assignment overwrites it with whatever
			// was stored, so a null written by GetObjectData comes back as null rather than as an
			// empty dictionary.
			PublicExternalData = (IReadOnlyDictionary<string, string>)info.GetValue("PublicExternalData", typeof(IReadOnlyDictionary<string, string>));
		}

        /// <summary>В сериализационный поток записываются только пригодные для передачи сущности</summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Type", Type);
			info.AddValue ("IsSessionOpen", IsSessionOpen);
			info.AddValue ("CellPhone", CellPhone);
			info.AddValue ("Card", Card);
			info.AddValue ("Code", Code);
			info.AddValue ("TaxpayerId", TaxpayerId);
			info.AddValue ("InsuranceNumber", InsuranceNumber);
			info.AddValue ("AccountingReasonCode", AccountingReasonCode);
			info.AddValue ("AssignedToCurrentDepartment", AssignedToCurrentDepartment);
			info.AddValue("PublicExternalData", PublicExternalData);
        }

        #region IUser members

		public string Name { get; set; }

		public UserType Type { get; set; }

		public bool IsSessionOpen { get; set; }

		public string CellPhone { get; set; }

		public string Card { get; set; }

		public string Code { get; set; }

		public string TaxpayerId { get; set; }

		public string InsuranceNumber { get; set; }

		public string AccountingReasonCode { get; set; }

		public bool AssignedToCurrentDepartment { get; set; }

		/// <summary>
		/// New users start with an empty dictionary, so callers can enumerate it without a null
		/// check; deserialization replaces it with the stored value.
		/// </summary>
		public IReadOnlyDictionary<string, string> PublicExternalData { get; set; } = new Dictionary<string, string> { };

        #endregion

		/// <summary>
		/// Explicit IEntity member that returns the id held by the Entity base.
		/// </summary>
		Guid IEntity.Id => base.Id;
	}
}
