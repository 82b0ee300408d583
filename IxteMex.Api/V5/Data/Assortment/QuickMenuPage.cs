extern alias IxteMexApiV5;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;

namespace IxteMex.Api.V5.Data.Assortment
{
	/// <summary>
	/// V5's QuickMenuPage, as V6's/V8's (written for V5's OperationService, which builds it).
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
