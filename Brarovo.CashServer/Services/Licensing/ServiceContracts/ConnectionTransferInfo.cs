using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Licensing.ServiceContracts
{
	/// <summary>
	/// Информация для перенаправления модуля подключения.
	/// </summary>
	[DataContract]
	internal struct ConnectionTransferInfo
	{
		/// <summary>
		/// Модуль.
		/// </summary>
		[DataMember]
		public int ModuleId { get; set; }

		/// <summary>
		/// Перенаправляемое подключение.
		/// </summary>
		[DataMember]
		public Guid ConnectionId { get; set; }
	}
}
