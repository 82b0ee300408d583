/*
 * Successful agent result listing font names, with the constructor forwarding all seven values to
 * AgentOkResult.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "FontsList" )]
	public class FontsList : AgentOkResult
	{
		protected FontsList()
		{
		}

		public FontsList( Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings )
			: base( agentId, localTime, name, taskId, success, message, warnings )
		{
		}

		/// <summary>
		/// Readonly with only a getter, so Fonts is never null and is filled in place.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly List<string> fonts = new List<string>();
		public List<string> Fonts
		{
			get { return fonts; }
		}
	}
}
