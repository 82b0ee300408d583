using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Licensing.ServiceContracts
{
	/// <summary>
	/// Информация об использовании лицензии конкретным клиентом (активная модель).
	/// </summary>
	[DataContract]
	internal sealed class LicenseUsageInfo
	{
		/// <summary>
		/// Информация об использовании модулей лицензии.
		/// </summary>
		[DataMember]
		public ModuleUsageInfo[] Modules { get; set; }

		/// <summary>
		/// Индикатор ревизии модулей лицензии.
		/// </summary>
		[DataMember]
		public Guid Revision { get; set; }
	}
}
