/*
 * Holds a user's identity and profile: name, user type, session flag, contact and identification
 * strings, an accounting reason code, a flag for the current department, and a read-only string
 * dictionary of public external data. All twelve values, Id included, go through ISerializable
 * under keys named after the properties, written by GetObjectData and read back in the private
 * constructor.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V8.Data.Security
{
    [Serializable]
    internal sealed class User : IxteMex.Api.Data.Entity, IUser, ISerializable, IEntity
    {
        public User(Guid id) : base(id)
        {
        }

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
        /// Unlike the lists on the other types, this has a public setter, so any caller can replace
        /// the whole dictionary.
        /// </summary>
        public IReadOnlyDictionary<string, string> PublicExternalData { get; set; }

        /// <summary>
        /// Any string property written as null comes back null. The two bools and the UserType enum
        /// are converted by GetValue, and a key missing from an older stream makes it throw
        /// SerializationException.
        /// </summary>
        private User(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Type = (UserType)info.GetValue("Type", typeof(UserType));
            IsSessionOpen = (bool)info.GetValue("IsSessionOpen", typeof(bool));
            CellPhone = (string)info.GetValue("CellPhone", typeof(string));
            Card = (string)info.GetValue("Card", typeof(string));
            Code = (string)info.GetValue("Code", typeof(string));
            TaxpayerId = (string)info.GetValue("TaxpayerId", typeof(string));
            InsuranceNumber = (string)info.GetValue("InsuranceNumber", typeof(string));
            AccountingReasonCode = (string)info.GetValue("AccountingReasonCode", typeof(string));
            AssignedToCurrentDepartment = (bool)info.GetValue("AssignedToCurrentDepartment", typeof(bool));
            // The dictionary object is written as-is, so it must be serializable by the formatter
            // and must implement IReadOnlyDictionary<string, string> to pass this cast.
            PublicExternalData = (IReadOnlyDictionary<string, string>)info.GetValue("PublicExternalData", typeof(IReadOnlyDictionary<string, string>));
        }

        /// <summary>
        /// The link demand requires the immediate caller to hold the SerializationFormatter
        /// permission before this method can be called.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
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
            info.AddValue("PublicExternalData", PublicExternalData);
        }

        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
