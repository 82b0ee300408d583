using System;
using System.Runtime.Serialization;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.FrontUpdate
{
	/// <summary>
	/// Информация о состоянии лока
	/// </summary>
	[DataContract]
	internal sealed class EntityCheckInfo
	{
		/// <summary>
		/// Идентификатор <see cref="IServerEntity"/>
		/// </summary>
		[DataMember]
		public Guid EntityId { get; set; }

		/// <summary>
		/// Ревизия <see cref="IServerEntity"/>
		/// </summary>
		[DataMember]
		public Int32 Revision { get; set; }

		/// <summary>
		/// true - если <see cref="IServerEntity"/> залочена, иначе false
		/// </summary>
		[DataMember]
		public Boolean HasLock { get; set; }
	}
}
