/*
 * Holds a counteragent's names, codes and address parts as plain strings, and implements
 * ICounteragent from the aliased V10 assembly. GetObjectData writes each string under its property
 * name, and the private constructor reads the same names back, so adding or renaming a property
 * means touching both lists. Client carries an instance of this type in its Counteragent property,
 * so it is serialized as part of a client's graph.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Has no entity base and no Id, so an instance is identified only by the values it holds.
    /// </summary>
    [Serializable]
    internal sealed class Counteragent : ICounteragent
    {
        /// <summary>
        /// Leaves every string null until set. Each null is written as null and read back as null.
        /// </summary>
        public Counteragent()
        {
        }

        public string Name { get; set; }

        public string Code { get; set; }

        public string AccountingReasonCode { get; set; }

        /// <summary>
        /// Address is a single free-form string, kept apart from the FullAddress* parts. The
        /// serialization code copies each one on its own and never derives one from the others.
        /// </summary>
        public string Address { get; set; }

        public string RecipientCode { get; set; }

        public string FullAddressPostCode { get; set; }

        public string FullAddressCountry { get; set; }

        public string FullAddressRegion { get; set; }

        public string FullAddressCity { get; set; }

        public string FullAddressStreet { get; set; }

        public string FullAddressHouse { get; set; }

        public string PublicOrganizationProjectCode { get; set; }

        public string PublicOrganizationTenderCode { get; set; }

        public string FinanciallyResponsiblePerson { get; set; }

        #region Serialization

        /// <summary>
        /// Reads fourteen string keys. A key missing from the stream makes GetValue throw, so data
        /// written before a property existed cannot be read without changing this constructor.
        /// </summary>
        private Counteragent(SerializationInfo info, StreamingContext context)
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Code = (string)info.GetValue("Code", typeof(string));
            AccountingReasonCode = (string)info.GetValue("AccountingReasonCode", typeof(string));
            Address = (string)info.GetValue("Address", typeof(string));
            RecipientCode = (string)info.GetValue("RecipientCode", typeof(string));
            FullAddressPostCode = (string)info.GetValue("FullAddressPostCode", typeof(string));
            FullAddressCountry = (string)info.GetValue("FullAddressCountry", typeof(string));
            FullAddressRegion = (string)info.GetValue("FullAddressRegion", typeof(string));
            FullAddressCity = (string)info.GetValue("FullAddressCity", typeof(string));
            FullAddressStreet = (string)info.GetValue("FullAddressStreet", typeof(string));
            FullAddressHouse = (string)info.GetValue("FullAddressHouse", typeof(string));
            PublicOrganizationProjectCode = (string)info.GetValue("PublicOrganizationProjectCode", typeof(string));
            PublicOrganizationTenderCode = (string)info.GetValue("PublicOrganizationTenderCode", typeof(string));
            FinanciallyResponsiblePerson = (string)info.GetValue("FinanciallyResponsiblePerson", typeof(string));
        }

        /// <summary>
        /// The link demand requires the SerializationFormatter permission of direct callers. Every
        /// property is written, including nulls, so the constructor always finds all fourteen keys.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null container is rejected before anything is written.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Name", Name);
            info.AddValue("Code", Code);
            info.AddValue("AccountingReasonCode", AccountingReasonCode);
            info.AddValue("Address", Address);
            info.AddValue("RecipientCode", RecipientCode);
            info.AddValue("FullAddressPostCode", FullAddressPostCode);
            info.AddValue("FullAddressCountry", FullAddressCountry);
            info.AddValue("FullAddressRegion", FullAddressRegion);
            info.AddValue("FullAddressCity", FullAddressCity);
            info.AddValue("FullAddressStreet", FullAddressStreet);
            info.AddValue("FullAddressHouse", FullAddressHouse);
            info.AddValue("PublicOrganizationProjectCode", PublicOrganizationProjectCode);
            info.AddValue("PublicOrganizationTenderCode", PublicOrganizationTenderCode);
            info.AddValue("FinanciallyResponsiblePerson", FinanciallyResponsiblePerson);
        }
        #endregion
    }
}
