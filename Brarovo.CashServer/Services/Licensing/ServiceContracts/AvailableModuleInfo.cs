using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Licensing.ServiceContracts
{
	/// <summary>
	/// Информация об использовании модуля конкретным клиентом (пассивная модель).
	/// </summary>
	[DataContract]
	internal struct AvailableModuleInfo
	{
		/// <summary>
		/// Идентификатор модуля.
		/// </summary>
		[DataMember]
		public int ModuleId { get; set; }

		/// <summary>
		/// Идентификатор подключения, использующего модуль.
		/// </summary>
		[DataMember]
		public Guid ConnectionId { get; set; }

		/// <summary>
		/// Флаг локального использования модуля.
		/// </summary>
		[DataMember]
		public bool IsLocal { get; set; }

		/// <summary>
		/// Время простоя подключения, в случае, если модуль более не используется.
		/// </summary>
		[DataMember]
		public TimeSpan IdleTime { get; set; }
	}
}
