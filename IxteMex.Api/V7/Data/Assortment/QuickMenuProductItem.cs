/*
 * Wraps one product as a quick-menu item, the product counterpart of QuickMenuProductGroupItem,
 * and round-trips that reference through runtime serialization.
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
	internal sealed class QuickMenuProductItem : IQuickMenuProductItem, ISerializable
	{
		public QuickMenuProductItem()
		{
		}

		[NotNull]
		public IProduct Product { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Product", Product);
		}

		/// <summary>
		/// Restores Product from the "Product" key; renaming the key on only one side makes
		/// GetValue throw SerializationException when loading.
		/// </summary>
		private QuickMenuProductItem(SerializationInfo info, StreamingContext context)
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
		}
	}
}
