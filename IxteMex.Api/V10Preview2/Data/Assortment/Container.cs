/*
 * Holds a package name and a decimal amount, saved and restored through ISerializable under the
 * keys "Name" and "Amount", with the private constructor reading exactly the keys GetObjectData
 * writes.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview2.Data.Assortment
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Упаковка
    /// </summary>
    [Serializable]
    sealed class Container : IContainer, ISerializable
    {
        /// <inheritdoc />
        public Container()
        {
        }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public decimal Amount { get; set; }

        #region Сериализация и десериализация

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Name", Name);
            // Amount is boxed as decimal and cast straight back, so its scale survives the round
            // trip: 0.500 stays 0.500 and does not become 0.5.
            info.AddValue("Amount", Amount);
        }

        Container(SerializationInfo info, StreamingContext context)
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
        }

        #endregion
    }
}
