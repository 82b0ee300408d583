using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Сущность, описывающая набор назначений сотрудников ресторана в команды официантов.
	/// </summary>
	public interface IWaiterTeamAssignments : IServerEntity
	{
		/// <summary>
		/// Идентификатор подразделения(основного), для которого актуальны назначения.
		/// </summary>
		Guid DepartmentId { get; }

		/// <summary>
		/// Назначения сотрудников в команды.
		/// </summary>
		IDictionary<IUser, IWaiterTeam> Assignments { get; }
	}
}
