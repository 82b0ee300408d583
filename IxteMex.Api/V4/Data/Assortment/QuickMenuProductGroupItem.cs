extern alias IxteMexApiV4;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;

namespace IxteMex.Api.V4.Data.Assortment
{
	/// <summary>
	/// V4's QuickMenuProductGroupItem, as V5's (V4's OperationService builds it).
	/// </summary>
	[Serializable]
	internal sealed class QuickMenuProductGroupItem : IQuickMenuProductGroupItem, ISerializable
	{
		public QuickMenuProductGroupItem()
		{
		}

		public IProductGroup ProductGroup { get; set; }

		private QuickMenuProductGroupItem(SerializationInfo info, StreamingContext context)
		{
			ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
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
