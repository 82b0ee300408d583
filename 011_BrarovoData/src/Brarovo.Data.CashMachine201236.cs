/*
 * Declares PrinterOpenDrawerTask as an AgentTask subtype with its own data-class name. Its public
 * constructor passes success, id and device id straight to the base.
 */
using System;
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("PrinterOpenDrawerTask")]
	public class PrinterOpenDrawerTask : AgentTask
	{
		protected PrinterOpenDrawerTask()
		{
		}
		
		public PrinterOpenDrawerTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
		{
		}
	}
}
