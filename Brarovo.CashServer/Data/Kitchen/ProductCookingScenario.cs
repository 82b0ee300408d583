/*
 * Holds the cooking settings for each status an item passes through: queued, ready for cooking,
 * four cooking stages, completed and served. The public constructor takes each of the eight
 * settings from a KitchenProductCookingScenario and wraps it in a new
 * ProductCookingStatusSettings. Each property then returns its stored wrapper with no fallback. No
 * member changes the fields after construction.
 */
using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
	internal sealed class ProductCookingScenario : IProductCookingScenario
	{
		/// <summary>
		/// The attribute names ProductCookingStatusSettings, the same concrete type the public
		/// constructor creates for every field.
		/// </summary>
		[DefaultType(typeof(ProductCookingStatusSettings))]
		private readonly IProductCookingStatusSettings queuedSettings;

		[DefaultType(typeof(ProductCookingStatusSettings))]
		private readonly IProductCookingStatusSettings readyForCookingSettings;

		[DefaultType(typeof(ProductCookingStatusSettings))]
		private readonly IProductCookingStatusSettings cooking1Settings;

		[DefaultType(typeof(ProductCookingStatusSettings))]
		private readonly IProductCookingStatusSettings cooking2Settings;

		[DefaultType(typeof(ProductCookingStatusSettings))]
		private readonly IProductCookingStatusSettings cooking3Settings;

		[DefaultType(typeof(ProductCookingStatusSettings))]
		private readonly IProductCookingStatusSettings cooking4Settings;

		[DefaultType(typeof(ProductCookingStatusSettings))]
		private readonly IProductCookingStatusSettings completedSettings;

		[DefaultType(typeof(ProductCookingStatusSettings))]
		private readonly IProductCookingStatusSettings servedSettings;

		/// <summary>
		/// Leaves all eight fields null, so every property returns null on an instance made this
		/// way.
		/// </summary>
		private ProductCookingScenario()
		{
		}

		/// <summary>
		/// Only the scenario itself is checked for null here. Each stage setting is passed as-is to
		/// the ProductCookingStatusSettings constructor.
		/// </summary>
		public ProductCookingScenario(KitchenProductCookingScenario kitchenProductCookingScenario)
		{
			if (kitchenProductCookingScenario == null)
			{
				throw new ArgumentNullException("kitchenProductCookingScenario");
			}
			// Every field gets a newly created wrapper, so this object never keeps references to
			// the source scenario's own setting objects.
			queuedSettings = new ProductCookingStatusSettings(kitchenProductCookingScenario.QueuedSettings);
			readyForCookingSettings = new ProductCookingStatusSettings(kitchenProductCookingScenario.ReadyForCookingSettings);
			// The four cooking stages map one-to-one by number: source Cooking1Settings feeds
			// cooking1Settings, and so on through 4.
			cooking1Settings = new ProductCookingStatusSettings(kitchenProductCookingScenario.Cooking1Settings);
			cooking2Settings = new ProductCookingStatusSettings(kitchenProductCookingScenario.Cooking2Settings);
			cooking3Settings = new ProductCookingStatusSettings(kitchenProductCookingScenario.Cooking3Settings);
			cooking4Settings = new ProductCookingStatusSettings(kitchenProductCookingScenario.Cooking4Settings);
			completedSettings = new ProductCookingStatusSettings(kitchenProductCookingScenario.CompletedSettings);
			servedSettings = new ProductCookingStatusSettings(kitchenProductCookingScenario.ServedSettings);
		}

		/// <summary>
		/// Each getter returns exactly what the constructor stored, with no defaults or cross-stage
		/// fallback.
		/// </summary>
		public IProductCookingStatusSettings QueuedSettings
		{
			get
			{
				return queuedSettings;
			}
		}

		public IProductCookingStatusSettings ReadyForCookingSettings
		{
			get
			{
				return readyForCookingSettings;
			}
		}

		public IProductCookingStatusSettings Cooking1Settings
		{
			get
			{
				return cooking1Settings;
			}
		}

		public IProductCookingStatusSettings Cooking2Settings
		{
			get
			{
				return cooking2Settings;
			}
		}

		public IProductCookingStatusSettings Cooking3Settings
		{
			get
			{
				return cooking3Settings;
			}
		}

		public IProductCookingStatusSettings Cooking4Settings
		{
			get
			{
				return cooking4Settings;
			}
		}

		public IProductCookingStatusSettings CompletedSettings
		{
			get
			{
				return completedSettings;
			}
		}

		public IProductCookingStatusSettings ServedSettings
		{
			get
			{
				return servedSettings;
			}
		}
	}
}
