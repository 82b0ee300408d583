/*
 * Server root entity for a section plan: a mutable list of placed objects, the plan's overall
 * width and height, and a version number.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Restaurant;
using Brarovo.Data.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IRestaurantSectionSchema : IServerEntity, IRootEntity
	{
		List<IRestaurantSectionObject> Objects { get; }
		int Width { get; }
		int Height { get; }

		int Version { get; }
	}
}
