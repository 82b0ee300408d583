/*
 * Holds a named decimal amount as an IContainer and round-trips it through ISerializable. Both
 * directions use the keys "Name" and "Amount", so whatever GetObjectData writes, the private
 * constructor can read back.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
    [Serializable]
    sealed class Container : IContainer, ISerializable
    {
        public Container() { }

        public string Name { get; set; }

        public decimal Amount { get; set; }

        Container(SerializationInfo info, StreamingContext context)
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // A missing "Amount" entry makes GetValue throw rather than fall back to zero. The
            // boxed decimal keeps its scale, so 1.50 reads back as 1.50.
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Name", Name);
            info.AddValue("Amount", Amount);
        }
    }
}
