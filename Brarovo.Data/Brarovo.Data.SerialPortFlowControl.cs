/*
 * Defines the two serial-port flow-control settings, NONE and HARDWARE, as enum-like singleton
 * instances. Parse maps a code to its shared instance, and each instance derives a localization
 * resource id from its code.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
	[DataClass("SerialPortFlowControl")]
	[EnumClass]
	public class SerialPortFlowControl : LocalizableName<SerialPortFlowControl>
	{
		/// <summary>
		/// Only the exact strings NONE and HARDWARE succeed; any other input, null included, throws
		/// ArgumentException.
		/// </summary>
		public static SerialPortFlowControl Parse(string value)
		{
			switch (value)
			{
				case "NONE":
					return NONE;
				case "HARDWARE":
					return HARDWARE;

				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		public static SerialPortFlowControl[] VALUES
		{
			get
			{
				return new[]
				{
					NONE,
					HARDWARE
				};
			}
		}

		public static readonly SerialPortFlowControl NONE = new SerialPortFlowControl("NONE");
		public static readonly SerialPortFlowControl HARDWARE = new SerialPortFlowControl("HARDWARE");

		
		readonly string __value; 

		SerialPortFlowControl(string __value) : base()
		{
			this.__value = __value;
			// HARDWARE yields SERIALPORTFLOWCONTROL_NAME_HARDWARE.
			this.__nameResId = "SERIALPORTFLOWCONTROL_NAME_" + __value;
		}

		readonly string __nameResId;

		public string _Value
		{
			get { return __value; }
		}
		
		public override string NameResId
		{
			get { return __nameResId; }
		}
	}
}
