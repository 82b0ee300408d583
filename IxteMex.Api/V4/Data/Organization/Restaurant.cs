extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
namespace IxteMex.Api.V4.Data.Organization
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    ///     Ресторан.
    /// </summary>
    [Serializable]
    internal sealed class Restaurant : Api.Data.Entity, IRestaurant, ISerializable
    {
        public Restaurant(Guid id) : base(id)
        {
        }

        public string CompanyName { get; set; }

        public Guid DepartmentId { get; set; }

        public ICurrencySettings Currency { get; set; }

        private Restaurant(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            CompanyName = (string) info.GetValue("CompanyName", typeof(string));
            DepartmentId = (Guid) info.GetValue("DepartmentId", typeof(Guid));
            Currency = (ICurrencySettings) info.GetValue("Currency", typeof(ICurrencySettings));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("CompanyName", CompanyName);
            info.AddValue("DepartmentId", DepartmentId);
            info.AddValue("Currency", Currency);
        }
    }
}
