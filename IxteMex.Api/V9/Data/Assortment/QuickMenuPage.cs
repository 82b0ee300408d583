/*
 * Represents one named quick-menu page whose items form a two-dimensional grid, and serializes the
 * name and the grid by key.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
	[Serializable]
	sealed class QuickMenuPage : IQuickMenuPage, ISerializable
	{
		public QuickMenuPage()
		{
		}

		public string Name { get; set; }

		/// <summary>
		/// The rank-2 array is stored whole as one value, and the formatter keeps both dimension
		/// lengths, so a 4 by 6 grid comes back as 4 by 6.
		/// </summary>
		public IQuickMenuItem[,] Items { get; set; }

		QuickMenuPage(SerializationInfo info, StreamingContext context)
		{
			Name = (string) info.GetValue("Name", typeof (String));
			Items = (IQuickMenuItem[,]) info.GetValue("Items", typeof (IQuickMenuItem[,]));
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
