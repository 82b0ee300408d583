/*
 * Holds a name and a decimal amount and round-trips them through runtime serialization.
 * GetObjectData stores both under the keys Name and Amount, and the private constructor reads them
 * back by the same keys.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Data.Assortment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    // Декоратор, не привязанный к конкретному объекту. Нельзя использовать в справочниках.
    [Serializable]
    internal sealed class Container : IContainer, ISerializable
    {
        public Container()
        {
        }

        #region IContainer Members

        public string Name { get; set; }

        public decimal Amount { get; set; }

        #endregion

        #region ISerializable Members

        private Container(SerializationInfo info, StreamingContext context)
        {
            Name = (string) info.GetValue("Name", typeof(string));
            // Amount is stored as a boxed decimal, so the cast unboxes it exactly. A renamed or
            // absent key throws during deserialization instead of defaulting to zero.
            Amount = (decimal) info.GetValue("Amount", typeof(decimal));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Name", Name);
            info.AddValue("Amount", Amount);
        }

        #endregion
    }
}
