using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// CashDrawer Device
    /// </summary>
	[RootEntity]
    [DataClass("CashDrawerDevice")]
	public class CashDrawerDevice : AgentDevice, ICashDrawerCommonTask
	{
		/// <summary>
        /// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
		/// </summary>
		[Obsolete(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CashDrawerDevice()
        { }

		/// <summary>
		/// CashDrawerDevice
		/// </summary>
		/// <param name="id"/>
		/// <param name="name"/>
		/// <param name="agentId"/>
		/// <param name="driver"/>
		public CashDrawerDevice(Guid id, LocalizableValue name,
			Guid? agentId, AgentDriver driver)
			: base(id, name, agentId, driver)
		{ }

		/// <summary>
		/// CashDrawerDevice
		/// </summary>
		/// <param name="id"/>
		/// <param name="name"/>
		public CashDrawerDevice(Guid id, LocalizableValue name)
			: base(id, name)
		{ }
	}
}
