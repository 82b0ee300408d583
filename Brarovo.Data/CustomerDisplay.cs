/*
 * Declares the data classes for customer displays driven through an agent: driver types, device
 * settings and display tasks. Settings are built through a constructor chain. A concrete settings
 * class takes the shared brightness, idle time and idle text plus its own port or device fields,
 * and passes the shared ones to CustomerDisplaySettings. That class in turn passes the java device
 * on to DeviceSettings. Tasks follow the same pattern: each constructor forwards success, id and
 * device id to AgentTask before storing its own fields, and every stored field stays writable
 * through its property afterwards.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Data.Properties;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Abstract base for the agent-facing identity of both concrete drivers. All five properties
	/// are computed rather than stored, so a subclass needs no state of its own, as FV2029Driver
	/// and OposCustomerDisplayDriver show by declaring nothing.
	/// </summary>
	[DataClass("CustomerDisplayDriver")]
	public abstract class CustomerDisplayDriver : AgentDriver {

		/// <summary>
		/// Protected and empty: only subclasses can construct a driver, and there is no state to
		/// set up.
		/// </summary>
		protected CustomerDisplayDriver()
		{
		}

		/// <summary>
		/// A display driver is named by its data class (FV2029Driver, OposCustomerDisplayDriver),
		/// which is also the model key the agent knows it by.
		/// </summary>
		public string AgentModel { get { return GetType().Name; } }
		/// <summary>
		/// Name is the runtime type name as well, so an FV2029Driver instance reports
		/// "FV2029Driver" for both Name and AgentModel. Renaming a subclass therefore changes both
		/// values.
		/// </summary>
		public string Name { get { return AgentModel; } }
		/// <summary>
		/// The same resource text is returned for every driver subclass; it does not vary with the
		/// model.
		/// </summary>
		public string Description { get { return Resources.CustomerDisplayDriverDescription; } }
		/// <summary>
		/// Fixed values: every customer display driver reports the Agent driver type and is never
		/// reported as obsolete.
		/// </summary>
		public AgentDriverType DriverType { get { return AgentDriverType.Agent; } }
		public bool IsObsolete { get { return false; } }
	}




	/// <summary>
	/// Settings shared by every customer display model. The java device value is not stored here
	/// but is handed up to DeviceSettings.
	/// </summary>
	[DataClass("CustomerDisplaySettings")]
	public class CustomerDisplaySettings : DeviceSettings {
		private int brightness;

		private int idleTimeMillis;

		private string idleText;

		/// <summary>
		/// Leaves brightness and idle time at 0 and idle text null. Being protected, only
		/// subclasses or reflection can call it.
		/// </summary>
		protected CustomerDisplaySettings()
		{
		}
		public CustomerDisplaySettings(string javaDevice, int brightness, int idleTimeMillis, string idleText) : base(javaDevice)
		{
			this.brightness = brightness;
			this.idleTimeMillis = idleTimeMillis;
			this.idleText = idleText;
		}

		public int Brightness { get { return brightness; } set { brightness = value; } }
		public int IdleTimeMillis { get { return idleTimeMillis; } set { idleTimeMillis = value; } }
		public string IdleText { get { return idleText; } set { idleText = value; } }
	}




	/// <summary>
	/// Common base of the display tasks. It adds nothing and only forwards success, id and device
	/// id to AgentTask, so both task kinds can be handled through one type.
	/// </summary>
	[DataClass("CustomerDisplayTask")]
	public class CustomerDisplayTask : AgentTask {

		protected CustomerDisplayTask()
		{
		}

		public CustomerDisplayTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
		{
		}
	}




	/// <summary>
	/// Task carrying a time-to-idle value in milliseconds, passed in next to the AgentTask
	/// arguments.
	/// </summary>
	[DataClass("DisplayIdleTask")]
	public class DisplayIdleTask : CustomerDisplayTask {
		private int timeToIdleMillis;

		protected DisplayIdleTask()
		{
		}
		public DisplayIdleTask(bool success, Guid? id, Guid? deviceId, int timeToIdleMillis) : base(success, id, deviceId)
		{
			this.timeToIdleMillis = timeToIdleMillis;
		}
		public int TimeToIdleMillis { get { return timeToIdleMillis; } set { timeToIdleMillis = value; } }
	}




	/// <summary>
	/// Task carrying four text pieces, one per display corner, plus a maximum show time in
	/// milliseconds. Nothing here checks the strings, so any corner may be null.
	/// </summary>
	[DataClass("DisplayTextTask")]
	public class DisplayTextTask : CustomerDisplayTask {
		private int maxShowTimeMillis;

		private string topLeft;

		private string topRight;

		private string bottomLeft;

		private string bottomRight;

		protected DisplayTextTask()
		{
		}
		public DisplayTextTask(bool success, Guid? id, Guid? deviceId, int maxShowTimeMillis, string topLeft, string topRight, string bottomLeft, string bottomRight) : base(success, id, deviceId)
		{
			this.maxShowTimeMillis = maxShowTimeMillis;
			this.topLeft = topLeft;
			this.topRight = topRight;
			this.bottomLeft = bottomLeft;
			this.bottomRight = bottomRight;
		}
		public int MaxShowTimeMillis { get { return maxShowTimeMillis; } set { maxShowTimeMillis = value; } }
		public string TopLeft { get { return topLeft; } set { topLeft = value; } }
		public string TopRight { get { return topRight; } set { topRight = value; } }
		public string BottomLeft { get { return bottomLeft; } set { bottomLeft = value; } }
		public string BottomRight { get { return bottomRight; } set { bottomRight = value; } }
	}



	/// <summary>
	/// Concrete driver that inherits every member, so its AgentModel and Name both yield
	/// "FV2029Driver".
	/// </summary>
	[DataClass("FV2029Driver")]
	public class FV2029Driver : CustomerDisplayDriver {
	}




	/// <summary>
	/// Adds port type, port number, baud rate, command set, code page and an idle-text scroll flag.
	/// The constructor forwards its first four arguments to CustomerDisplaySettings and keeps the
	/// rest itself.
	/// </summary>
	[DataClass("FV2029Settings")]
	public class FV2029Settings : CustomerDisplaySettings {
		private string portType;

		private int portNumber;

		private int baudRate;

		private string commandSet;

		private string codePage;

		private bool scrollIdleText;

		protected FV2029Settings()
		{
		}
		public FV2029Settings(string javaDevice, int brightness, int idleTimeMillis, string idleText, string portType, int portNumber, int baudRate, string commandSet, string codePage, bool scrollIdleText)
			: base(javaDevice, brightness, idleTimeMillis, idleText)
		{
			this.portType = portType;
			this.portNumber = portNumber;
			this.baudRate = baudRate;
			this.commandSet = commandSet;
			this.codePage = codePage;
			this.scrollIdleText = scrollIdleText;
		}

		public string PortType { get { return portType; } set { portType = value; } }
		public int PortNumber { get { return portNumber; } set { portNumber = value; } }
		public int BaudRate { get { return baudRate; } set { baudRate = value; } }
		public string CommandSet { get { return commandSet; } set { commandSet = value; } }
		public string CodePage { get { return codePage; } set { codePage = value; } }
		public bool ScrollIdleText { get { return scrollIdleText; } set { scrollIdleText = value; } }
	}



	[DataClass("OposCustomerDisplayDriver")]
	public class OposCustomerDisplayDriver : CustomerDisplayDriver {
	}




	/// <summary>
	/// Adds a device name on top of the shared display settings; the first four constructor
	/// arguments go to the base class unchanged.
	/// </summary>
	[DataClass("OposCustomerDisplaySettings")]
	public class OposCustomerDisplaySettings : CustomerDisplaySettings {
		private string deviceName;

		protected OposCustomerDisplaySettings()
		{
		}
		public OposCustomerDisplaySettings(string javaDevice, int brightness, int idleTimeMillis, string idleText, string deviceName) : base(javaDevice, brightness, idleTimeMillis, idleText)
		{
			this.deviceName = deviceName;
		}

		public string DeviceName { get { return deviceName; } set { deviceName = value; } }
	}
}
