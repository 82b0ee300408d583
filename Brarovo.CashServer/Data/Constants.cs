namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Start revisions of -1 sit below any real revision, so the first synchronization runs from
	/// the very beginning.
	/// </summary>
	public class Constants
	{
		/// <summary>
		/// Начальная версия RMS, с которой сервер кассы должен инициировать синхронизацию контейнера CommonEntities
		/// </summary>
		public const long CommonEntitiesRmsSynchronizationInitialRmsRevision = -1;

		/// <summary>
		/// Начальная ревизия CompositeRepositoriesUpdateManager на сервере кассы.
		/// </summary>
		public const int CompositeRepositoriesUpdateManagerStartRevision = -1;

		/// <summary>
		/// Начальная ревизия CashServer.EntitiesManager (клиента front.EntitiesManager) на сервере кассы.
		/// </summary>
		public const int EntitiesManagerServerEntitiesManagerStartRevision = -1;
	}
}
