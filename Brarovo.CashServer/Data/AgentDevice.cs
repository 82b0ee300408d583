using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Устройство
	/// </summary>
	[ServerRootEntity]
	public abstract class AgentDevice : ServerEntity, IAgentDevice
	{
		/// <summary>
		/// Id сущности класса Agent
		/// </summary>
		[DontSerializeIfDefaultValueAttribute]
		public Guid AgentId { get; private set; }

		/// <summary>
		/// Название модели агента.
		/// </summary>
		public string AgentModel { get; private set; }

		/// <summary>
		/// Описание метода подключения устройства.
		/// </summary>
		public DeviceSettings Settings { get; private set; }

		/// <summary>
		/// Заданное пользователем название устройства
		/// </summary>
		public string FriendlyName
		{
			get { return friendlyName.Value; }
		}

		/// <summary>
		/// Признак того, что устройство подключено вне данного агента
		/// </summary>
		[DontSerializeIfDefaultValueAttribute]
		public bool IsExternal { get; private set; }
		/// <summary>
		/// Признак того, что устройство подключено к самому агенту (например, Web-касса)
		/// </summary>
		public bool IsAgent { get; private set; }
		/// <summary>
		/// Признак того, что устройство используется в драйвере-заглушке.
		/// </summary>
		public bool IsNullDriver { get; private set; }
		/// <summary>
		/// Драйвер, который должен подключиться к устройству.
		/// </summary>
		public AgentDriver Driver { get; protected set; }

		#region Private

		private LocalizableString friendlyName;

		#endregion
		
		/// <summary>
		/// Writes back only AgentId, name, settings and driver; IsExternal, IsAgent, IsNullDriver
		/// and AgentModel are derived from the driver and are rebuilt when the entity is read.
		/// </summary>
		protected virtual T CreateAgentDeviceWithCommonFields<T>() where T : Brarovo.Data.AgentDevice, new() 
		{
			var entity = this.CreatePersistedEntityWithCommonFields<T>();
			entity.AgentId = AgentId;
			entity.Name = new LocalizableValue(FriendlyName);
			entity.Settings = Settings;
			entity.Driver = Driver;
			return entity;
		}
		
		protected virtual void ReadAgentDeviceFields(Brarovo.Data.AgentDevice source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			// A missing agent id becomes Guid.Empty; with DontSerializeIfDefaultValue that value
			// is then left out when serialized.
			AgentId = source.AgentId.GetValueOrDefault();
			friendlyName = LocalizableString.FromLocalizableValue(source.Name);
			// Driver must not be null here, since AgentModel and the null-driver check both read
			// it.
			AgentModel = source.Driver.AgentModel;
			IsExternal = source.IsExternal();
			IsAgent = source.IsAgentDevice();
			IsNullDriver = CheckIfNullDriver(source.Driver);
			Settings = source.Settings;
			Driver = source.Driver;
		}

		/// <summary>
		/// Only these three null-driver types count as a null driver; any other stub driver type
		/// would have to be added to this list.
		/// </summary>
		private bool CheckIfNullDriver(Brarovo.Data.AgentDriver driver)
		{
			return driver is ChequePrinterNullDriver || driver is PrinterNullDriver || driver is ScaleNullDriver;
		}
		
		public override string ToString()
		{
			return string.Format("Id={0} Type='{1}' FriendlyName='{2}' AgentId='{3}'", Id, GetType().Name, FriendlyName, AgentId);
		}
	}
}
