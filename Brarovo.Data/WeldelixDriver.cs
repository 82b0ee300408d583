using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
	/// <summary>
	/// Platform-specific driver type; it adds no fields of its own to CardProcessingDriver.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("WeldelixDriver")]
	public partial class WeldelixDriver : CardProcessingDriver
	{
        /// <summary>
        /// RPC-only constructor; the device is not set through it.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixDriver()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixDriver(CardProcessingDevice device) : base(device)
		{
		}
	}
}
