extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
namespace IxteMex.Api.V4.Data.Organization
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    ///     Группа терминалов.
    /// </summary>
    [Serializable]
    internal sealed class TerminalsGroup : Api.Data.Entity, ITerminalsGroup, ISerializable
    {
        public TerminalsGroup(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public bool ServicePrintOvaldeNexit { get; set; }

        public Guid? ClientPriceCategoryId { get; set; }

        public int MaxCourseNumber { get; set; }

        private TerminalsGroup(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            ServicePrintOvaldeNexit = (bool) info.GetValue("ServicePrintOvaldeNexit", typeof(bool));
            ClientPriceCategoryId = (Guid?) info.GetValue("ClientPriceCategoryId", typeof(Guid?));
            MaxCourseNumber = (int) info.GetValue("MaxCourseNumber", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("ServicePrintOvaldeNexit", ServicePrintOvaldeNexit);
            info.AddValue("ClientPriceCategoryId", ClientPriceCategoryId);
            info.AddValue("MaxCourseNumber", MaxCourseNumber);
        }
    }
}
