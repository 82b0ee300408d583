/*
 * Holds, as a server root singleton, the card processing device and the Weldelix terminal settings
 * for each point of sale, plus a bonus flag. ConvertFrom builds new dictionaries from the
 * back-office WeldelixMapping, resolving keys and devices to server entities through the
 * deserialization cache. GetCurrentPointOfSaleSettings then looks up the settings for this
 * machine's default point of sale.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.ReadWrite;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using CardProcessingDevice = Brarovo.CashServer.Data.Entities.CashServerEntities.CardProcessingDevice;

namespace Brarovo.CashServer.PaymentSystem.Weldelix
{
	/// <summary>
	/// Weldelix terminals mapping.
	/// Contains mapping of IPointOfSale -> WeldelixTerminalSettings.
	/// </summary>
	[ServerRootEntity]
	public sealed class WeldelixMapping : ServerEntity, IRmsAssignable<Brarovo.Data.WeldelixMapping>
	{
		/// <summary>
		/// Mapping's singleton instance.
		/// </summary>
		public static WeldelixMapping Instance {
			get { return Services.ServerEntities.GetSingleton<WeldelixMapping>(); }
		}

		/// <summary>
		/// Both dictionaries are null until the first ConvertFrom, so GetCurrentPointOfSaleSettings
		/// throws NullReferenceException if it is called before then while a default point of sale
		/// exists.
		/// </summary>
		private Dictionary<IPointOfSale, CardProcessingDevice> pointToDevice;

		public Dictionary<IPointOfSale, CardProcessingDevice> PointToDevice {
			get { return pointToDevice; }
		}

		private Dictionary<IPointOfSale, Brarovo.Data.WeldelixTerminalSettings> pointToSettings;

		public Dictionary<IPointOfSale, Brarovo.Data.WeldelixTerminalSettings> PointToSettings {
			get { return pointToSettings; }
		}

		private bool bonusEnabled;

		public bool BonusEnabled {
			get { return bonusEnabled; }
		}

		/// <summary>
		/// Returns Weldelix terminal settings for current instance of POS.
		/// </summary>
		/// <returns>Weldelix terminal settings for current instance of POS.</returns>
		public Brarovo.Data.WeldelixTerminalSettings GetCurrentPointOfSaleSettings() {
			var pos = Services.LocalDevices.DefaultPointOfSale;
			// When there is no default point of sale the method returns null, not an error; a
			// point of sale missing from the map throws a BrarovoException that names it.
			if (pos == null) {
				return null;
			}

			Brarovo.Data.WeldelixTerminalSettings settings;
			if (!pointToSettings.TryGetValue(pos, out settings)) {
				throw new BrarovoException("Cannot find WeldelixMapping for point of sale " + pos.Name);
			}

			return settings;
		}

		public void ConvertFrom(Brarovo.Data.WeldelixMapping source, IDeserializationContext cache) {
			ReadPersistedEntityFields(source);

			bonusEnabled = source.BonusEnabled;

			// New dictionaries replace the old ones, so a dictionary obtained earlier from
			// PointToDevice or PointToSettings keeps its old contents.
			pointToDevice = new Dictionary<IPointOfSale, CardProcessingDevice>();
			pointToSettings = new Dictionary<IPointOfSale, Brarovo.Data.WeldelixTerminalSettings>();

			foreach (var pair in source.PointToDevice) {
				// Dictionary.Add throws ArgumentException if two entries resolve to the same point
				// of sale.
				pointToDevice.Add(cache.GetServerEntityFor<Brarovo.CashServer.Data.PointOfSale, Brarovo.Data.PointOfSale>(pair.Key),
					cache.GetServerEntityFor<CardProcessingDevice, Brarovo.Data.CardProcessingDevice>(pair.Value));
			}

			foreach (var pair in source.PointToSettings) {
				// The cast throws if a value is not WeldelixTerminalSettings.
				pointToSettings.Add(cache.GetServerEntityFor<Brarovo.CashServer.Data.PointOfSale, Brarovo.Data.PointOfSale>(pair.Key), (Brarovo.Data.WeldelixTerminalSettings) pair.Value);
			}
		}
	}
}
