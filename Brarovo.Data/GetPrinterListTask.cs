/*
 * AgentConfigTask subtype with a printer name filter list and a flag for requesting device
 * capabilities, both set only through properties.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("GetPrinterListTask")]
	public class GetPrinterListTask : AgentConfigTask
	{
		/// <summary>
		/// No initializer, so the filter stays null until PrinterNamesFilter is assigned; the
		/// property keeps the caller's list reference.
		/// </summary>
		private List<string> printerNamesFilter;
		[HasDefaultValue]
		private bool isRequestDeviceCapabilities;

		protected GetPrinterListTask()
		{
		}

		public GetPrinterListTask(bool success, Guid? id, Guid? deviceId)
			: base(success, id, deviceId)
		{
		}

		public List<string> PrinterNamesFilter
		{
			get
			{
				return printerNamesFilter;
			}
			set
			{
				printerNamesFilter = value;
			}
		}

		public bool IsRequestDeviceCapabilities
		{
			get
			{
				return isRequestDeviceCapabilities;
			}
			set
			{
				isRequestDeviceCapabilities = value;
			}
		}
	}
}
