/*
 * Refers to a printer by its identifier and a single CheckIsConfigured flag. It round-trips those
 * two values through ISerializable under the keys Id and CheckIsConfigured. IEntity is not listed
 * directly among its interfaces, so the explicit IEntity.Id below relies on IPrinterRef inheriting
 * it.
 */
extern alias IxteMexApiV7;
#region using

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.UI;
using Brarovo.Framework.Attributes.JetBrains;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Print
{
    /// <summary>
    /// Ссылка на принтер
    /// </summary>
    [Serializable]
    internal sealed class PrinterRef : Api.Data.Entity, ISerializable, IxteMexApiV7::IxteMex.Api.Data.Print.IPrinterRef
    {
        #region Constructor

        /// <summary>
        /// CheckIsConfigured defaults to false until it is set.
        /// </summary>
        public PrinterRef(Guid id) :
            base(id)
        {
            // Пусто
        }

        #endregion

        #region Public members

        /// <summary>
        /// Выполнить проверку принтера с помощью его PrinterKey.
        /// </summary>
        public bool CheckIsConfigured { get; set; }

        #endregion

        #region ISerializable Implementation

        private PrinterRef(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Data written without this key throws SerializationException here instead of
            // defaulting to false.
            CheckIsConfigured = (bool)info.GetValue("CheckIsConfigured", typeof(bool));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info before any value is added.
            if (info == null) { throw new ArgumentNullException(@"info"); }

            info.AddValue("Id", Id);
            info.AddValue("CheckIsConfigured", CheckIsConfigured);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// Exposes the base-class Id through the V7 IEntity contract.
        /// </summary>
        Guid IxteMexApiV7::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
