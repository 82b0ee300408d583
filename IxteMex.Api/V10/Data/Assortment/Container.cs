/*
 * Describes a named package holding a decimal quantity and carries it through .NET runtime
 * serialization by hand. GetObjectData stores Name and Amount under keys of the same names, and
 * the private constructor reads them back. Renaming a key on only one side makes reading throw
 * SerializationException.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10.Data.Assortment
{
    [Serializable()]
    internal sealed class Container : IxteMex.Api.Data.Assortment.IContainer, ISerializable
    {
        /// <summary>
        /// Leaves Name null and Amount zero until they are set.
        /// </summary>
        public Container()
        {
        }

        #region IContainer Members

        // Имя
        public string Name { get; set; }

        // Количество в упаковке
        public decimal Amount { get; set; }

        #endregion

        #region ISerializable
        /// <summary>
        /// Для десериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private Container(SerializationInfo info, StreamingContext context)
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // Amount was stored as a boxed decimal, so this cast unboxes the same value that was
            // written.
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
        }

        /// <summary>
        /// Заполняет SerializationInfo данными, необходимыми для сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any value is added.
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Name", Name);
            info.AddValue("Amount", Amount);
        }
        #endregion
    }
}
