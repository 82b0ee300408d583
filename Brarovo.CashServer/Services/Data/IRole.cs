/*
 * Server root entity for a user role with its schedule rules and admin flag. The Allowed and
 * Denied permission checks are kept out of both XML and entity serialization. ConvertTo returns
 * the Brarovo.Data role.
 */
using System;
using System.Xml.Serialization;
using Brarovo.Data;
using Brarovo.Data.Roles;
using Brarovo.Data.Roles.Attributes;
using Brarovo.CashServer.Services.EntityBuilders.Restaurant;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IRole : IServerEntity, IRootEntity
	{
		string Name { get; }
		RoleScheduleType ScheduleType { get; }
		bool CanWorkBySubstitutedCard { get; }
		bool RequiresConfirmationForWorkOutOfSchedule { get; }
		TimeSpan AttendanceOvertime { get; }
		bool IsAdmin { get; }

		[XmlIgnore]
		[BrarovoEntityIgnore]
		bool Allowed(Permission permission);

		[XmlIgnore]
		[BrarovoEntityIgnore]
		bool Denied(Permission permission);

		Brarovo.Data.Role ConvertTo();
	}
}
