/*
 * Refers to a printer by entity id and carries one flag, CheckIsConfigured. Both values round-trip
 * through ISerializable under the keys Id and CheckIsConfigured.
 */
using IxteMex.Api.Data.Print;
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V7Preview5.Data.Print
{
    /// <summary>
    /// Ссылка на принтер для документов
    /// </summary>
    [Serializable]
    sealed class PrinterRef : IxteMex.Api.Data.Entity, IPrinterRef, ISerializable
    {
        public PrinterRef(Guid id)
            : base(id)
        {
        }

        /// <summary> Нужно ли проверять, что принтер является настроенным?</summary>
        public bool CheckIsConfigured { get; set; }

        #region Сериализация

        /// <summary>
        /// The base constructor receives the id read from the stream. A stream lacking the
        /// CheckIsConfigured key makes GetValue throw instead of defaulting the flag to false.
        /// </summary>
        PrinterRef(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            CheckIsConfigured = (bool)info.GetValue("CheckIsConfigured",typeof(bool));
        }
        /// <summary>
        /// Writes exactly the two keys the constructor reads.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue("Id", Id);
            info.AddValue("CheckIsConfigured", CheckIsConfigured);
        }

        #endregion
    }
}
