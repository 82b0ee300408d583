/*
 * Resizable section-plan object with an optional color and an item type.
 */
using System;
using Brarovo.CashServer.Services.EntityBuilders.Restaurant;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IRestaurantSectionItem : IRestaurantSectionResizableObject
	{
		RgbColor? Color { get; }

		ItemType Type { get; }
	}
}
