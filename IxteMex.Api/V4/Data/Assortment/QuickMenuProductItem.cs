extern alias IxteMexApiV4;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;

namespace IxteMex.Api.V4.Data.Assortment
{
	/// <summary>
	/// V4's QuickMenuProductItem, as V5's (V4's OperationService builds it).
	/// </summary>
	[Serializable]
	internal sealed class QuickMenuProductItem : IQuickMenuProductItem, ISerializable
	{
		public QuickMenuProductItem()
		{
		}

		public IProduct Product { get; set; }

		private QuickMenuProductItem(SerializationInfo info, StreamingContext context)
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Product", Product);
		}
	}
}
