/*
 * Holds a user as an entity keyed by a Guid, with name, contact and identifier strings, a user
 * type, session and department flags, and a read-only dictionary of external data. Custom
 * serialization mirrors every property: GetObjectData writes the id plus eleven values under keys
 * equal to the property names, and the private constructor reads the same twelve keys back, so
 * adding a property means adding it in both places.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview1.Data.Security
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class User : Entity, IUser, ISerializable
    {
        /// <summary>
        /// Only the id is set; the strings and the dictionary stay null and both flags false until
        /// assigned.
        /// </summary>
        public User(Guid id) : base(id)
        {
        }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public UserType Type { get; set; }

        /// <inheritdoc/>
        public bool IsSessionOpen { get; set; }

        /// <inheritdoc/>
        public string CellPhone { get; set; }

        /// <inheritdoc/>
        public string Card { get; set; }

        /// <inheritdoc/>
        public string Code { get; set; }

        /// <inheritdoc/>
        public string TaxpayerId { get; set; }

        /// <inheritdoc/>
        public string InsuranceNumber { get; set; }

        /// <inheritdoc/>
        public string AccountingReasonCode { get; set; }

        /// <inheritdoc/>
        public bool AssignedToCurrentDepartment { get; set; }

        /// <inheritdoc/>
        public IReadOnlyDictionary<string, string> PublicExternalData { get; set; }

        // deserialization constructor
        private User(SerializationInfo info, StreamingContext context)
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
            // The dictionary comes back as whatever concrete type was serialized, seen only
            // through IReadOnlyDictionary; a null dictionary round-trips as null.
            PublicExternalData = (IReadOnlyDictionary<string, string>)info.GetValue("PublicExternalData", typeof(IReadOnlyDictionary<string, string>));
        }

        /// <inheritdoc/>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Throwing on a null info keeps the AddValue calls from failing with a less specific
            // NullReferenceException.
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            // The enum is stored boxed under "Type" and unboxed by the cast in the deserialization
            // constructor.
            info.AddValue("Type", Type);
            info.AddValue("IsSessionOpen", IsSessionOpen);
            info.AddValue("CellPhone", CellPhone);
            info.AddValue("Card", Card);
            info.AddValue("Code", Code);
            info.AddValue("TaxpayerId", TaxpayerId);
            info.AddValue("InsuranceNumber", InsuranceNumber);
            info.AddValue("AccountingReasonCode", AccountingReasonCode);
            info.AddValue("AssignedToCurrentDepartment", AssignedToCurrentDepartment);
            // The dictionary is written as an object graph, so its runtime type must be
            // serializable by the formatter in use or serialization fails.
            info.AddValue("PublicExternalData", PublicExternalData);
        }

        Guid IEntity.Id
        {
            get
            {
                // Explicit IEntity member that returns the Id inherited from Entity.
                return Id;
            }
        }

    }
}
