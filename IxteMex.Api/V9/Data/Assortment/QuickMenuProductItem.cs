/*
 * Wraps a single product as a quick-menu entry, storing and restoring that one reference under the
 * "Product" key.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
	[Serializable]
	sealed class QuickMenuProductItem : IQuickMenuProductItem, ISerializable
	{
		public QuickMenuProductItem()
		{
		}

		public IProduct Product { get; set; }

		QuickMenuProductItem(SerializationInfo info, StreamingContext context)
		{
			Product = (IProduct) info.GetValue("Product", typeof (IProduct));
		}

		/// <summary>
		/// The link demand applies to direct callers, which during serialization is the formatter
		/// itself.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Product", Product);
		}
	}
}
