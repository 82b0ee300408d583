extern alias IxteMexApiV5;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;

namespace IxteMex.Api.V5.Data.Assortment
{
	/// <summary>
	/// V5's QuickMenuProductItem, as V6's/V8's (written for V5's OperationService, which builds it).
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
