/*
 * Serializable holder of a single name, used as the Container that BarcodeContainer references;
 * its one "Name" entry is written by GetObjectData and read by the private constructor.
 */
extern alias IxteMexApiV7;
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V7.Data.Assortment
{
    [Serializable]
    internal sealed class Container : IxteMexApiV7::IxteMex.Api.Data.Assortment.IContainer, ISerializable
    {
        public Container()
        {
        }

        public string Name { get; set; }

        private Container(SerializationInfo info, StreamingContext context)
		{
		    Name = (string) info.GetValue("Name", typeof (string));
		}

		/// <summary>
		/// LinkDemand requires the immediate caller to hold the SerializationFormatter permission
		/// before it can call this method.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Name", Name);
		}
    }
}
