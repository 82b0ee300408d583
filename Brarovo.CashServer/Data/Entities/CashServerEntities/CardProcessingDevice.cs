using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	/// <summary>
	/// Устройство эквайринга.
	/// </summary>
	public sealed class CardProcessingDevice : AgentDevice, IRmsAssignable<Brarovo.Data.CardProcessingDevice>
	{
		/// <summary>
		/// Читает значения полей из сущности <see cref="AgentDevice"/>.
		/// </summary>
		/// <param name="source">Десериализованный объект.</param>
		/// <param name="cache">Контекст десериализации.</param>
		protected override void ReadAgentDeviceFields(Brarovo.Data.AgentDevice source, IDeserializationContext cache)
		{
			// The base fields, including Driver, must be read first because the switch below
			// replaces that driver.
			base.ReadAgentDeviceFields(source, cache);

			AgentDriver driver = null;
			// Three known driver types are wrapped in stub types built with the deserialization
			// context; every other driver, including null, is kept unchanged.
			switch (Driver)
			{
				case TrposDriver trposDriver:
					driver = new TrposDriverStub(trposDriver, cache);
					break;
				case SmartSaleDriver smartSaleDriver:
					driver = new SmartSaleDriverStub(smartSaleDriver, cache);
					break;
				case EpitomeDriver epitomeDriver:
					driver = new EpitomeDriverStub(epitomeDriver, cache);
					break;
				default:
					driver = Driver;
					break;
			}

			Driver = driver;
		}

		/// <summary>
		/// Динамический конвертер.
		/// </summary>
		/// <param name="source">RMS-сущность, из которой происходит конвертирование.</param>
		/// <param name="cache">Контекст.</param>
		public void ConvertFrom(Brarovo.Data.CardProcessingDevice source, IDeserializationContext cache)
		{
			// All of the work happens in the override above, so conversion only starts that chain.
			ReadAgentDeviceFields(source, cache);
		}
	}
}
