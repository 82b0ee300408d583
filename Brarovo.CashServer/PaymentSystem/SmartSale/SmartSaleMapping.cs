/*
 * Holds, as a server root singleton, the card processing device and the Pulsar terminal settings
 * for each point of sale, plus a mapping from card system names to payment types. ConvertFrom
 * rebuilds all of it from the back-office PulsarMapping, resolving back-office points of sale and
 * devices to server entities through the deserialization cache. GetPaymentType then answers
 * lookups from the card system part.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.ReadWrite;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using CardProcessingDevice = Brarovo.CashServer.Data.Entities.CashServerEntities.CardProcessingDevice;

namespace Brarovo.CashServer.PaymentSystem.SmartSale
{
	/// <summary>
	/// SmartSale terminals mapping.
	/// Contains mapping of IPointOfSale -> PulsarTerminalSettings.
	/// </summary>
	[ServerRootEntity]
	public sealed class SmartSaleMapping : ServerEntity, IRmsAssignable<PulsarMapping>
	{
		/// <summary>
		/// Mapping's singleton instance.
		/// </summary>
		public static SmartSaleMapping Instance {
			// The instance is fetched from Services.ServerEntities on every access rather than
			// kept here.
			get { return Services.ServerEntities.GetSingleton<SmartSaleMapping>(); }
		}

		/// <summary>
		/// Converts source RMS object to CashServer's entity.
		/// </summary>
		public void ConvertFrom(PulsarMapping source, IDeserializationContext cache) {
			ReadPersistedEntityFields(source);

			// The dictionaries are readonly, so they are cleared and refilled in place; if a
			// lookup or a cast throws partway, they keep only the entries added so far.
			pointToSettings.Clear();
			pointToDevice.Clear();

			foreach (var pair in source.PointToDevice) {
				pointToDevice.Add(cache.GetServerEntityFor<Brarovo.CashServer.Data.PointOfSale, Brarovo.Data.PointOfSale>(pair.Key),
					cache.GetServerEntityFor<CardProcessingDevice, Brarovo.Data.CardProcessingDevice>(pair.Value));
			}

			foreach (var pair in source.PointToSettings) {
				// Dictionary.Add throws on a duplicate point of sale, and the cast throws if a
				// value is not PulsarTerminalSettings.
				pointToSettings.Add(cache.GetServerEntityFor<Brarovo.CashServer.Data.PointOfSale, Brarovo.Data.PointOfSale>(pair.Key), (PulsarTerminalSettings) pair.Value);
			}

			cardSystemMapping.ConvertFrom(source.CardSystemMapping, cache);
		}

		public PaymentType GetPaymentType(string cardSystemName) {
			return cardSystemMapping.GetPaymentType(cardSystemName);
		}

		private readonly Dictionary<IPointOfSale, CardProcessingDevice> pointToDevice =
			new Dictionary<IPointOfSale, CardProcessingDevice>();
		private readonly Dictionary<IPointOfSale, PulsarTerminalSettings> pointToSettings =
			new Dictionary<IPointOfSale, PulsarTerminalSettings>();
		private readonly Brarovo.CashServer.Data.CardSystemMapping cardSystemMapping = new Brarovo.CashServer.Data.CardSystemMapping();
	}
}
