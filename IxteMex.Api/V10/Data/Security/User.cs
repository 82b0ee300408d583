/*
 * Holds a user's identity and profile data: a name, a type, a session flag, phone, card and code
 * strings, tax and insurance identifiers, an accounting code, a read-only dictionary of extra
 * public data, and a department flag. GetObjectData writes all of these, plus the Guid Id, under
 * fixed string keys, and the private constructor reads each of them back into the properties. Any
 * of the strings or the dictionary may be null, and a null value is restored as null.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections.Generic;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Security
{
	/// <summary>Пользователь</summary>
	[Serializable]
	internal sealed class User : Api.Data.Entity, IUser, ISerializable
	{
		public User(Guid id) : base(id) {}

		/// <summary>Имя</summary>
		public string Name { get; set; }
		/// <summary>Тип</summary>
		public UserType Type { get; set; }
		/// <summary>Открыта смена</summary>
		public bool IsSessionOpen { get; set; }
		/// <summary>Телефон</summary>
		public string CellPhone { get; set; }
		/// <summary>Карта</summary>
		public string Card { get; set; }
		/// <summary>Код</summary>
		public string Code { get; set; }
		/// <summary>ИНН</summary>
		public string TaxpayerId { get; set; }
		/// <summary>Страховой номер</summary>
		public string InsuranceNumber { get; set; }
		/// <summary>Код учетной причины</summary>
		public string AccountingReasonCode { get; set; }
		/// <summary>Дополнительные публичные данные</summary>
		public IReadOnlyDictionary<string, string> PublicExternalData { get; set; }
		/// <summary>Назначен на текущее подразделение</summary>
		public bool AssignedToCurrentDepartment { get; set; }

		/// <summary>
		/// This reads AssignedToCurrentDepartment before PublicExternalData, while GetObjectData
		/// writes them the other way round. That is harmless, because SerializationInfo looks
		/// values up by name, not by position.
		/// </summary>
		private User(SerializationInfo info, StreamingContext context) : base( (Guid) info.GetValue("Id", typeof(Guid))
			) {
			Name = (string) info.GetValue("Name", typeof(string));
			Type = (UserType) info.GetValue("Type", typeof(UserType));
			IsSessionOpen = (bool) info.GetValue("IsSessionOpen", typeof(bool));
			CellPhone = (string) info.GetValue("CellPhone", typeof(string));
			Card = (string) info.GetValue("Card", typeof(string));
			Code = (string) info.GetValue("Code", typeof(string));
			TaxpayerId = (string) info.GetValue("TaxpayerId", typeof(string));
			InsuranceNumber = (string) info.GetValue("InsuranceNumber", typeof(string));
			AccountingReasonCode = (string) info.GetValue("AccountingReasonCode", typeof(string));
			AssignedToCurrentDepartment = (bool) info.GetValue("AssignedToCurrentDepartment", typeof(bool));
			PublicExternalData = (IReadOnlyDictionary<string, string>) info.GetValue("PublicExternalData", typeof(IReadOnlyDictionary<string, string>));
		}

		/// <summary>
		/// The LinkDemand requires any code that links to this method to hold the serialization
		/// formatter permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) {
				throw new ArgumentNullException("info");
			}
            info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Type", Type);
			info.AddValue("IsSessionOpen", IsSessionOpen);
			info.AddValue("CellPhone", CellPhone);
			info.AddValue("Card", Card);
			info.AddValue("Code", Code);
			info.AddValue("TaxpayerId", TaxpayerId);
			info.AddValue("InsuranceNumber", InsuranceNumber);
			info.AddValue("AccountingReasonCode", AccountingReasonCode);
			info.AddValue("AssignedToCurrentDepartment", AssignedToCurrentDepartment);
			// The dictionary is stored as one object reference, so its runtime type must be
			// serializable for the user to serialize.
			info.AddValue("PublicExternalData", PublicExternalData);
		}

		/// <summary>
		/// IEntity Implementation
		/// </summary>
		Guid IEntity.Id => Id;
	}
}
