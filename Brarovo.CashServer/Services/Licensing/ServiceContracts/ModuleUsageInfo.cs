using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Licensing.ServiceContracts
{
	/// <summary>
	/// Информация об использовании модуля конкретным клиентом (активная модель).
	/// </summary>
	[DataContract]
	internal sealed class ModuleUsageInfo
	{
		/// <summary>
		/// Идентификатор модуля.
		/// </summary>
		[DataMember]
		public int ModuleId { get; set; }

		/// <summary>
		/// Идентификаторы подключений, использующих модуль.
		/// </summary>
		[DataMember]
		public Guid[] ConnectionIds { get; set; }
	}
}
