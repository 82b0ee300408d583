using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Closed set of connection keep-alive modes. It is parsed from and stored as the exact field
	/// name.
	/// </summary>
	[DataClass(nameof(KeepAliveMode))]
	[EnumClass]
	public class KeepAliveMode : LocalizableName<KeepAliveMode>
	{
		public static readonly KeepAliveMode
			/// <summary>No keep alive request mode</summary>
			NONE = new KeepAliveMode("NONE"),
			/// <summary>Keeping alive connection using register requests which requires less traffic</summary>
			REGISTER = new KeepAliveMode("REGISTER"),
			/// <summary>Keeping alive connection using options requests which adds time to answer for valid connection requests</summary>
			OPTIONS = new KeepAliveMode("OPTIONS");

		/// <summary>
		/// Case-sensitive. Unknown input or null throws ArgumentException.
		/// </summary>
		public static KeepAliveMode Parse(string value) {
			switch (value) {
				case "NONE": return NONE;
				case "REGISTER": return REGISTER;
				case "OPTIONS": return OPTIONS;
				default: throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// Read-only property used for serialization.
		/// {Accessors.Exclude}
		/// Use Name property instead.
		/// </summary>
		public string _Value
		{
		    get { return __value; }
		}
		
		public override String NameResId
		{
		    get { return __nameResId; }
		}
		
		/// <summary>
		/// Builds a new array on each call, in declaration order.
		/// </summary>
		public static KeepAliveMode[] VALUES
        {
			get { return new KeepAliveMode[] {NONE, REGISTER, OPTIONS}; }
		}
		
		private readonly string __value;
		
		private readonly string __nameResId;
		
		private KeepAliveMode(string __value) {
		    this.__value = __value;
		    // Resource key, for example "KEEPALIVEMODE_NAME_REGISTER".
		    this.__nameResId = "KEEPALIVEMODE_NAME_" + __value;
		}
	}
}
