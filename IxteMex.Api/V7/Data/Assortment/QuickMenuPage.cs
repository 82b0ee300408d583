/*
 * Holds one named quick-menu page whose items sit in a two-dimensional grid, and saves and
 * restores both values through runtime serialization by key.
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
	internal sealed class QuickMenuPage : IQuickMenuPage, ISerializable
	{
		public QuickMenuPage()
		{
		}

		[NotNull]
		[JetBrains.Annotations.UsedImplicitly]
		public string Name { get; set; }

		/// <summary>
		/// A rectangular array that the formatter stores as one object, keeping both dimensions, so
		/// a 3 by 4 grid comes back as 3 by 4 with every cell in its place.
		/// </summary>
		[NotNull, ItemNotNull]
		public IQuickMenuItem[,] Items { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Name", Name);
			info.AddValue("Items", Items);
		}

		private QuickMenuPage(SerializationInfo info, StreamingContext context)
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Items = (IQuickMenuItem[,])info.GetValue("Items", typeof(IQuickMenuItem[,]));
		}
	}
}
