/*
 * Maps a street row in the Streets table, with its city stored as a CityId column. Three public
 * constructors chain into one that checks its arguments and sets every field. The shortest takes
 * only id, name and city, and uses defaults for the rest. For example, Street(id, name, city)
 * gives IsDeleted false, IsKnownToRms false, Timestamp 0, TimestampId Guid.Empty, ExternalId null
 * and LocalRevision -1. The private constructor is kept for LINQ materialization, and
 * CreateBuilder wraps the instance in a StreetBuilder.
 */
using System;
using System.Diagnostics.Contracts;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.EntityBuilders.Common;

namespace Brarovo.CashServer.Data.Entities.Common
{
	/// <summary>
	/// Улица.
	/// </summary>
	[Table(Name = "Streets")]
	[GenerateAdoNetHelpers]
	public sealed class Street : CommonEntity, IStreetEntity
	{
		/// <summary>
		/// LocalRevision given by both shorter constructors; only the nine-argument constructor
		/// lets the caller pass another value.
		/// </summary>
		const int InitialLocalRevision = -1;

		/// <inheritdoc />
		[Column(IsPrimaryKey = true)]
		[AdoNetCompoundColumn(IsPrimaryKey = true)]
		public override Guid Id { get; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		public override int LocalRevision { get; protected set; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		public override long Timestamp { get; protected set; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		[AdoNetCompoundColumn(CanBeNull = false)]
		public override Guid TimestampId { get; protected set; }

		/// <summary>
		/// Название.
		/// </summary>
		[Column(Length = 255, CanBeNull = true)]
		public string Name { get; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		public override bool IsDeleted { get; }

		/// <inheritdoc />
		[Column(CanBeNull = false)]
		public override bool IsKnownToRms { get; protected set; }

		/// <summary>
		/// Город.
		/// </summary>
		[Column(CanBeNull = true, Name = nameof(City) + "Id")]
		[AdoNetCompoundColumn(CanBeNull = true, Name = nameof(City) + "Id")]
		[MemberMapper(typeof(ICity))]
		public ICity City { get; }

		/// <summary>
		/// Внешний идентификатор.
		/// </summary>
		[Column(Length = 4000)]
		public string ExternalId { get; }

		/// <summary>
		/// Создать улицу для LINQ.
		/// </summary>
		private Street() { }

		/// <summary>
		/// Создает экземпляр, проставляя значения идентификатора, времени создания и времени последнего изменения по умолчанию.
		/// </summary>
		public Street(Guid id, string name, ICity city)
			: this(id, false, false, default(long), Guid.Empty, name, city, null)
		{
		}

		/// <summary>
		/// Создает экземпляр.
		/// </summary>
		public Street(Guid id, bool isDeleted, bool isKnownToRms, long timestamp, Guid timestampId, string name, ICity city, string externalId)
			: this(id, InitialLocalRevision, isDeleted, isKnownToRms, timestamp, timestampId, name, city, externalId)
		{
		}

		/// <summary>
		/// Создает экземпляр.
		/// </summary>
		public Street(Guid id, int localRevision, bool isDeleted, bool isKnownToRms, long timestamp, Guid timestampId, string name, ICity city, string externalId)
		{
			// Both null checks run before any assignment, so a rejected call never yields a
			// half-filled street. Only null is refused: an empty name is accepted.
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (city == null)
			{
				throw new ArgumentNullException("city");
			}

			// Id, Name, City, ExternalId and IsDeleted are get-only, so this is the only place
			// they can be set. LocalRevision, Timestamp, TimestampId and IsKnownToRms keep
			// protected setters.
			Id = id;
			LocalRevision = localRevision;
			Timestamp = timestamp;
			TimestampId = timestampId;
			Name = name;
			IsDeleted = isDeleted;
			IsKnownToRms = isKnownToRms;
			City = city;
			ExternalId = externalId;
		}

		/// <inheritdoc />
		public IStreetBuilder CreateBuilder() => new StreetBuilder(this);
	}
}
