/*
 * Agent device and server entity for a terminal. It holds PBX settings and a TAPI line string, its
 * computer and launcher identity, a KDS flag and user, and converts to Brarovo.Data.Terminal.
 */
using System;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.Data.VoIP;
using Brarovo.Data.Attributes;
using Brarovo.Data.Roles.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface ITerminal : IAgentDevice, IServerEntity
	{
		bool PbxEnabled { get; }

		IPbxAuthorizationSettings PbxAuthorizationSettings { get; }

		string TapiLines { get; }

		string ComputerName { get; }

		Guid LauncherId { get; }

		bool IsKdsTerminal { get; }

		IUser KdsUser { get; }

		Brarovo.Data.Terminal ConvertTo();
	}
}
