extern alias IxteMexApiV5;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;

namespace IxteMex.Api.V5.Data.Assortment
{
	/// <summary>
	/// V5's QuickMenuProductGroupItem, as V6's/V8's (written for V5's OperationService, which builds it).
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
