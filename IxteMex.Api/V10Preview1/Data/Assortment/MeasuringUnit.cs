/*
 * Represents a measuring unit entity with a full name, a short name and a code, identified by the
 * Guid held in the Entity base. Its serialization writes the Id first and then the three strings.
 * The private constructor passes the stored Id to the base constructor before restoring the
 * strings.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Data.Assortment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class MeasuringUnit : Api.Data.Entity, IMeasuringUnit, ISerializable
    {
        public MeasuringUnit(Guid id)
            : base(id)
        {
        }

        #region IMeasuringUnit Members

        public string FullName { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        #endregion

        #region ISerializable

        /// <summary>
        /// The Id is read inside the base call because the base constructor runs before this body.
        /// Renaming the Id key here or in GetObjectData breaks every stored instance.
        /// </summary>
        private MeasuringUnit(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            FullName = (string)info.GetValue("FullName", typeof(string));
            Name = (string)info.GetValue("Name", typeof(string));
            Code = (string)info.GetValue("Code", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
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

        #endregion
    }
}
