/*
 * Agent task message whose constructor forwards success, id and device id to AgentMessage.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "AgentTask" )]
	public class AgentTask : AgentMessage
	{
		protected AgentTask()
		{
		}

		public AgentTask( bool success, Guid? id, Guid? deviceId )
			: base( success, id, deviceId )
		{
		}
	}
}
