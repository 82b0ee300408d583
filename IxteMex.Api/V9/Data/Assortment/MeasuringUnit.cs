/*
 * Describes a measuring unit by full name, short name and code on top of the inherited entity Id,
 * and serializes all four values by key. The extern alias keeps V9 API types apart from the
 * IxteMex.Api.Data namespace that the base class comes from.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
    [Serializable]
    sealed class MeasuringUnit : IxteMex.Api.Data.Entity, IMeasuringUnit, ISerializable, IxteMexApiV9::IxteMex.Api.Data.Common.IEntity
    {
        public MeasuringUnit(Guid id) : base(id) { }

        public string FullName { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// The Id is read in the base-constructor call, so the entity carries its stored identity
        /// before the other fields are filled.
        /// </summary>
        MeasuringUnit(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            FullName = (string)info.GetValue("FullName", typeof(string));
            Name = (string)info.GetValue("Name", typeof(string));
            Code = (string)info.GetValue("Code", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Id", Id);
            info.AddValue("FullName", FullName);
            info.AddValue("Name", Name);
            info.AddValue("Code", Code);
        }

        /// <summary>
        /// Meets the V9 IEntity contract by forwarding to the inherited Id, so both views report
        /// one identity.
        /// </summary>
        Guid IxteMexApiV9::IxteMex.Api.Data.Common.IEntity.Id => Id;
    }
}
