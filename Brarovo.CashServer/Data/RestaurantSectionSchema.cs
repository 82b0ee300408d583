/*
 * Holds a section's floor plan: its width, height and the placed objects. ConvertFrom reads the
 * persisted fields and converts each source object through RestaurantSectionObject.ConvertFrom,
 * which returns null for kinds it does not recognise. Version exposes the entity revision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
	[ServerRootEntity]
	public sealed class RestaurantSectionSchema : ServerEntity, IRmsAssignable<global::Brarovo.Data.RestaurantSectionSchema>, global::Brarovo.CashServer.Services.Data.IRestaurantSectionSchema
	{
		[HasDefaultValue]
		[NotNull]
		readonly List<IRestaurantSectionObject> objects = new List<IRestaurantSectionObject>();
		int width;
		int height;


		public List<IRestaurantSectionObject> Objects {
			get {
				return objects;
			}
		}

		public int Width {
			get {
				return width;
			}
		}

		public int Height {
			get {
				return height;
			}
		}

		public int Version {
			get {
				return Revision;
			}
		}
		public void ConvertFrom(global::Brarovo.Data.RestaurantSectionSchema source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			objects.Set(source.Objects.Select(obj =>RestaurantSectionObject.ConvertFrom(obj, cache)));

			width = source.Width;
			height = source.Height;
		}
	}
}
