using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Maintenance
{
	/// <summary>
	/// Блокировки конкретного терминала
	/// </summary>
	public interface ITerminalLocksModel
	{
		/// <summary>
		/// Доступен ли удаленно
		/// TRUE - доступен
		/// FALSE - недоступен
		/// NULL - не определен
		/// </summary>
		bool? IsAvailable { get; set; }

		/// <summary>
		/// Терминал
		/// </summary>
		ITerminal Terminal { get; }
		
		/// <summary>
		/// Агент
		/// </summary>
		IAgent Agent { get; }

		/// <summary>
		/// Главная касса
		/// </summary>
		bool IsMainCash { get; }

		/// <summary>
		/// Описания сущностей (соединенных через запятую), которые заблокированы
		/// </summary>
		string EntityDescriptions { get; }

		/// <summary>
		/// Название терминала
		/// </summary>
		string TerminalName { get; }

		/// <summary>
		/// Адреса агента (соедиенных через запятую)
		/// </summary>
		string AgentAddresses { get; }

		/// <summary>
		/// Заблокированные сущности
		/// </summary>
		IReadOnlyCollection<Guid> LockedEntityIds { get; }
	}
}
