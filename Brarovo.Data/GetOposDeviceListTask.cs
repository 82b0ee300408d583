/*
 * AgentConfigTask subtype that adds one string, Type, set through the four-argument constructor or
 * the property.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("GetOposDeviceListTask")]
	public class GetOposDeviceListTask : AgentConfigTask
	{
		private string type;

		/// <summary>
		/// The parameterless constructor leaves Type null.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public GetOposDeviceListTask()
		{
		}

		public GetOposDeviceListTask(bool success, Guid? id, Guid? deviceId, string type)
			: base(success, id, deviceId)
		{
			// Stored as passed, with no null or format check.
			this.type = type;
		}

		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
	}
}
