/*
 * Wraps one product group as a quick-menu item and saves and restores that single reference
 * through runtime serialization.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Assortment
{
	[Serializable]
	internal sealed class QuickMenuProductGroupItem : IQuickMenuProductGroupItem, ISerializable
	{
		public QuickMenuProductGroupItem()
		{
		}

		[NotNull]
		public IProductGroup ProductGroup { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("ProductGroup", ProductGroup);
		}

		/// <summary>
		/// Reads the group back under the same "ProductGroup" key that GetObjectData writes. The
		/// group object travels inside the item's data, so its own runtime type must be
		/// serializable too.
		/// </summary>
		private QuickMenuProductGroupItem(SerializationInfo info, StreamingContext context)
		{
			ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
		}
	}
}
