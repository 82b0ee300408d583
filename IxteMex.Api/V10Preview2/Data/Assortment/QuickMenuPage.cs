/*
 * Holds a named quick menu page whose items sit in a two-dimensional grid, and round-trips both
 * through custom serialization: GetObjectData writes the two values under fixed keys, and the
 * private constructor reads them back under the same keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview2.Data.Assortment
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class QuickMenuPage : IQuickMenuPage, ISerializable
	{
		public QuickMenuPage()
		{
		}

		public string Name { get; set; }

		public IQuickMenuItem[,] Items { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Name", Name);
			// The grid is written as one object, so its rank and bounds travel with it and come
			// back with the cast to IQuickMenuItem[,].
			info.AddValue("Items", Items);
		}

		private QuickMenuPage(SerializationInfo info, StreamingContext context)
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Items = (IQuickMenuItem[,])info.GetValue("Items", typeof(IQuickMenuItem[,]));
		}
	}
}
