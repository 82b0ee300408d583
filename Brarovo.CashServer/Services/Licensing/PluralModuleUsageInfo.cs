using System;

namespace Brarovo.CashServer.Services.Licensing
{
	/// <summary>
	/// Информация об использовании множественного модуля конкретным клиентом.
	/// </summary>
	internal sealed class PluralModuleUsageInfo
	{
		/// <summary>
		/// IsUsed and ClientId are not set here; a new instance starts unused with an empty
		/// ClientId until callers assign them.
		/// </summary>
		public PluralModuleUsageInfo(int moduleId, Guid connectionId)
		{
			this.moduleId = moduleId;
			this.connectionId = connectionId;
		}

		/// <summary>
		/// Флаг использования модуля.
		/// </summary>
		public bool IsUsed { get; set; }

		/// <summary>
		/// Идентификатор модуля.
		/// </summary>
		public int ModuleId { get { return moduleId; } }

		/// <summary>
		/// Идентификатор подключения.
		/// </summary>
		public Guid ConnectionId { get { return connectionId; } }

		/// <summary>
		/// Внешний идентификатор соединения, ассоциированный с подключением.
		/// </summary>
		public Guid ClientId { get; set; }

		/// <summary>
		/// Module and connection identify the record and never change after construction.
		/// </summary>
		private readonly int moduleId;
		private readonly Guid connectionId;
	}
}
