/*
 * Abstract base for requests from an agent, holding its id, a local time and a name, plus an
 * address collection created together with the object.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "AgentRequest" )]
	public abstract class AgentRequest
	{
		protected AgentRequest()
		{
		}

		protected AgentRequest( Guid? agentId, long localTime, string name )
		{
			this.agentId = agentId;
			this.localTime = localTime;
			this.name = name;
		}

		private Guid? agentId;
		public Guid? AgentId
		{
			get { return agentId; }
			set { agentId = value; }
		}

		/// <summary>
		/// Readonly and exposed without a setter, so the collection is never null or replaced;
		/// callers add and remove items in place.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly ICollection<string> addresses = new List<string>();
		public ICollection<string> Addresses
		{
			get { return addresses; }
		}

		private long localTime;
		public long LocalTime
		{
			get { return localTime; }
			set { localTime = value; }
		}

		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
	}
}
