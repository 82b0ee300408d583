using System;
using LinqToDB;
using Brarovo.Data;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Таблица с ревизиями компонентов
	/// </summary>
	[global::LinqToDB.Mapping.Table]
	[GenerateAdoNetHelpers]
	public sealed class EntitiesVersion
	{
		/// <summary>
		/// Ревизия таблицы с сущностями
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public int ServerEntitiesRevision { get; set; } = -1;

		/// <summary>
		/// Ревизия таблицы с составными репозиториями
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public int CompositeRepositoriesRevision { get; set; } = -1;

		/// <summary>
		/// Parameterless constructor for materialization; the revision fields set by the other
		/// constructor stay at their CLR defaults here, except the two with initializers.
		/// </summary>
		public EntitiesVersion() { }

		public EntitiesVersion(Guid serverInstanceId)
		{
			// Each record gets a new Id; ServerInstanceId is what ties it to a cash server.
			Id = Guid.NewGuid();

			ServerInstanceId = serverInstanceId;
			// Minus one marks a revision as never synced, so the first sync starts from the
			// beginning.
			EgaisEntitiesRevision = -1;
			EgaisMarksRevision = -1;
			StopListRevision = -1;
			// The load date starts at the minimum server date rather than null, so Form 2 loading
			// starts from the earliest date.
			EgaisEntitiesDateTo = DateTimeServerConstants.MIN_DATE.DateTime;
			MenuChangeDocumentsRevision = -1;
			MenuChangeDocumentsTargetDay = null;
			// The customer and street revisions are long and not int, so their minus one is
			// written as a long literal.
			CustomersRevision = -1L;
			StreetsRevision = -1L;
		}

		/// <summary>
		/// Идентификатор записи в таблице
		/// </summary>
		[global::LinqToDB.Mapping.Column(IsPrimaryKey = true)]
		[global::LinqToDB.Mapping.Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public Guid Id { get; set; }

		/// <summary>
		/// Идентификатор кассового сервера
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		[global::LinqToDB.Mapping.Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public Guid ServerInstanceId { get; set; }

		/// <summary>
		/// Ревизия справочника егаис по форме 2.
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public int EgaisEntitiesRevision { get; set; }

		/// <summary>
		/// Ревизия справочника марок егаис.
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public int EgaisMarksRevision { get; set; }

		/// <summary>
		/// Дата, до которой данные были загружены в форме 2.
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public DateTime? EgaisEntitiesDateTo { get; set; }

		/// <summary>
		/// Ревизия стоп-листа
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public int StopListRevision { get; set; }

		/// <summary>
		/// Ревизия документов об изменении меню
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public int MenuChangeDocumentsRevision { get; set; }

		/// <summary>
		/// Дата, на которую нужно получить документы об изменении меню
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public DateTime? MenuChangeDocumentsTargetDay { get; set; }

		/// <summary>
		/// Ревизия таблицы клиентов
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public long CustomersRevision { get; set; }

		/// <summary>
		/// Ревизия таблицы со справочниками улиц
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public long StreetsRevision { get; set; }
	}
}
