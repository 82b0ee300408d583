using System;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.Common
{
	public abstract class CommonEntity: ICommonEntity
	{
		/// <summary>
		/// ИД сущности
		/// </summary>
		public abstract Guid Id { get; }

		/// <summary>
		/// Локальная ревизия
		/// </summary>
		public abstract int LocalRevision { get; protected set; }

		/// <summary>
		/// Сущность была удалена
		/// </summary>
		public abstract bool IsDeleted { get; }

		#region Timestamp

		/// <summary>
		/// Timestamp
		/// </summary>
		public abstract long Timestamp { get; protected set; }

		/// <summary>
		/// ИД Timestamp'а
		/// </summary>
		public abstract Guid TimestampId { get; protected set; }

		/// <summary>
		/// Сущность была обработана в Rms (был создан ответ TimestampResponseCashEvent в Rms)
		/// </summary>
		public abstract bool IsKnownToRms { get; protected set; }

		#endregion

		#region ICommonEntity impl

		/// <summary>
		/// Built fresh on each read from the current Timestamp and TimestampId.
		/// </summary>
		public CommonEntityRevision CommonRevision => new CommonEntityRevision(Timestamp, TimestampId);

		public void UpdateLocalRevision(int revision) => LocalRevision = revision;

		/// <summary>
		/// Timestamp and its id are set together so the pair read by CommonRevision stays
		/// consistent.
		/// </summary>
		public void UpdateTimestamp(long timestamp, Guid timestampId)
		{
			Timestamp = timestamp;
			TimestampId = timestampId;
		}

		/// <summary>
		/// Clearing the flag marks the entity as not yet processed by RMS again.
		/// </summary>
		public void ResetIsKnownToRmsFlag() => IsKnownToRms = false;

		#endregion
	}
}
