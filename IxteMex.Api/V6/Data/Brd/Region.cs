extern alias IxteMexApiV6;
#region using

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.UI;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V6.Data.Brd
{
    /// <summary>
    /// Регион
    /// </summary>
    [Serializable]
    internal sealed class Region : Api.Data.Entity, IxteMexApiV6::IxteMex.Api.Data.Brd.IRegion, ISerializable, IxteMexApiV6::IxteMex.Api.Data.Common.IEntity
    {
        #region Constructor

        /// <summary>
        /// Creates a region under the given id. Name stays null until set.
        /// </summary>
        public Region(Guid id) :
            base(id)
        {
            // Пусто
        }

        #endregion

        #region Public members

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// Reflection-only constructor for the formatter. Keys must match GetObjectData.
        /// </summary>
        private Region(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before writing.
            if (info == null)
            {
                throw new ArgumentNullException(@"info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// Forwards to the base Id for the IEntity view.
        /// </summary>
        Guid IxteMexApiV6::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
