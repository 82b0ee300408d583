using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Base class for Cash drawer device agent drivers
	/// </summary>
	[DataClass("CashDrawerDeviceDriver")]
	public abstract class CashDrawerDeviceDriver : AgentDriver
	{
		/// <summary>
		/// Driver name, to be used in GUI
		/// </summary>
		public abstract string Name
		{
			get;
		}

		/// <summary>
		/// Driver description
		/// </summary>
		public abstract string Description
		{
			get;
        }

        /// <summary>
		/// CashDrawer name, to be used in GUI
        /// </summary>
		public abstract string CashDrawerName
		{
			get;
		}

		/// <summary>
		/// ModelName
		/// </summary>
		public string AgentModel
		{
			// These members are not virtual, so every cash drawer driver reports the same model,
			// the Agent type, and non-obsolete.
			get { return "CashDrawerDeviceDriver"; }
		}

		/// <summary>
		/// Driver type (or model)
		/// </summary>
		public AgentDriverType DriverType
		{
			get { return AgentDriverType.Agent; }
		}

		/// <summary>
		/// Whether the driver is obsolete.
		/// </summary>
		public bool IsObsolete
		{
			// Always false for every subclass, because nothing can override it.
			get { return false; }
		}
	}
}
