/*
 * Declares CashRegisterTask, an AgentTask subtype that forwards success, id and device id to its
 * base. It adds a cashier name, which neither constructor sets, so it starts null.
 */
using System;
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("CashRegisterTask")]
	public class CashRegisterTask : AgentTask
	{
		protected CashRegisterTask()
		{
		}
		
		public CashRegisterTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
		{
		}
	
		
		private string cashierName;
		public string CashierName
		{
			get { return cashierName; }
			set { cashierName = value; }
		}
	}
}
