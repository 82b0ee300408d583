/*
 * Wraps a single product group as a quick-menu entry, and serializes that one reference under the
 * "ProductGroup" key.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
	[Serializable]
	sealed class QuickMenuProductGroupItem : IQuickMenuProductGroupItem, ISerializable
	{
		public QuickMenuProductGroupItem()
		{
		}

		public IProductGroup ProductGroup { get; set; }

		QuickMenuProductGroupItem(SerializationInfo info, StreamingContext context)
		{
			// If GetObjectData wrote a null group, it is read back as null, so an entry can have
			// no group after a round trip.
			ProductGroup = (IProductGroup) info.GetValue("ProductGroup", typeof (IProductGroup));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("ProductGroup", ProductGroup);
		}
	}
}
