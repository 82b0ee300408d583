extern alias IxteMexApiV4;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;

namespace IxteMex.Api.V4.Data.Assortment
{
	/// <summary>
	/// V4's QuickMenuPage, as V5's (V4's OperationService builds it).
	/// </summary>
	[Serializable]
	internal sealed class QuickMenuPage : IQuickMenuPage, ISerializable
	{
		public QuickMenuPage()
		{
		}

		public string Name { get; set; }

		public IQuickMenuItem[,] Items { get; set; }

		private QuickMenuPage(SerializationInfo info, StreamingContext context)
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Items = (IQuickMenuItem[,])info.GetValue("Items", typeof(IQuickMenuItem[,]));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Name", Name);
			info.AddValue("Items", Items);
		}
	}
}
