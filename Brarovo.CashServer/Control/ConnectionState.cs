/*
 * Holds a read-only snapshot of the cash server's connection: offline mode, server availability,
 * RabbitMQ availability, version, data exchange and the last sync error. Instances come only from
 * two factory methods, because the setters are private and no public constructor exists. A shared
 * comparer treats two snapshots as equal when everything except LastExchangeDate matches, so
 * callers can tell a real state change from a new exchange time.
 */
namespace Brarovo.CashServer.Control
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Состояние кассового сервера и фиктивная модель сервера.
	/// </summary>
	public sealed class ConnectionState
	{
		public bool IsOffline { get; private set; }
		public bool IsOfflineNotSupported { get; private set; }
		public bool IsPosServerAvailable { get; private set; }
		/// <summary>
		/// This is the only property that WithoutTimeComparer ignores; null means no exchange time
		/// is known.
		/// </summary>
		public DateTime? LastExchangeDate { get; private set; }
		public bool IsProblemProcessingRequest { get; private set; }
		public bool RabbitMqAvailable { get; private set; }
		public bool IsLastVersion { get; private set; }
		public string LastSyncError { get; private set; }
		public bool IsDataExchangeEnabled { get; private set; }

		#region Constructors

		/// <summary>
		/// Создает состояние при котором кассовый сервер доступен.
		/// </summary>
		public static ConnectionState CreatePosServerAvailable(
			bool isOffline,
			bool isOfflineNotSupported,
			DateTime? lastExchangeDate,
			bool isProblemProcessingRequest,
			bool rabbitMqAvailable,
			bool isLastVersion,
			string lastSyncError,
			bool isDataExchangeEnabled)
		{
			// IsPosServerAvailable is always set to true here, and every other property is copied
			// from the arguments unchanged.
			return new ConnectionState
						{
							IsOffline = isOffline,
							IsOfflineNotSupported = isOfflineNotSupported,
							LastExchangeDate = lastExchangeDate,
							IsPosServerAvailable = true,
							IsProblemProcessingRequest = isProblemProcessingRequest,
							RabbitMqAvailable = rabbitMqAvailable,
							IsLastVersion = isLastVersion,
							LastSyncError = lastSyncError,
							IsDataExchangeEnabled = isDataExchangeEnabled
						};
		}

		/// <summary>
		/// Создает состояние при котором кассовый сервер недоступен.
		/// </summary>
		/// <param name="isDataExchangeEnabled">Признак завершения работы демона синхронизации.</param>
		public static ConnectionState CreatePosServerUnavailable(bool isDataExchangeEnabled)
		{
			// Only four properties are set, so LastExchangeDate and LastSyncError stay null and
			// the other flags stay false. Two unavailable states with the same
			// isDataExchangeEnabled are therefore equal under WithoutTimeComparer.
			return new ConnectionState
						{
							IsOffline = true,
							IsOfflineNotSupported = true,
							IsPosServerAvailable = false,
							IsDataExchangeEnabled = isDataExchangeEnabled
						};
		}

		#endregion

		#region Overrides of Object

		public override string ToString()
		{
			// Prints five of the nine properties; a null LastExchangeDate is formatted as empty
			// text.
			return string.Format("IsPosServerAvailable={0}, IsOffline={1}, IsOfflineNotSupported={2}, LastExchangeDate={3}, IsProblemProcessingRequest={4}",
								 IsPosServerAvailable, IsOffline, IsOfflineNotSupported, LastExchangeDate, IsProblemProcessingRequest);
		}

		#endregion

		#region WithoutTimeComparer

		/// <summary>
		/// One instance serves all callers; the comparer has no fields.
		/// </summary>
		private static readonly IEqualityComparer<ConnectionState> WithoutTimeComparerInstance = new ConnectionStateWithoutTimesEqualityComparer();

		/// <summary>
		/// Сравнение объектов без учета времени.
		/// </summary>
		public static IEqualityComparer<ConnectionState> WithoutTimeComparer
		{
			get { return WithoutTimeComparerInstance; }
		}

		/// <summary>
		/// Сравнитель без учета времени последнего обмена с сервером.
		/// </summary>
		private sealed class ConnectionStateWithoutTimesEqualityComparer : IEqualityComparer<ConnectionState>
		{
			#region IEqualityComparer<ConnectionState> Members

			public bool Equals(ConnectionState x, ConnectionState y)
			{
				if (ReferenceEquals(x, y))
				{
					return true;
				}

				// Reached only when the references differ, so if either side is null here the
				// other is not, and the result is false.
				if (x == null || y == null)
				{
					return false;
				}

				// Значимые, но не единственные состояния для проверки.
				return x.IsOffline.Equals(y.IsOffline) &&
					   x.IsOfflineNotSupported.Equals(y.IsOfflineNotSupported) &&
					   x.IsPosServerAvailable.Equals(y.IsPosServerAvailable) &&
					   x.IsDataExchangeEnabled.Equals(y.IsDataExchangeEnabled) &&
					   x.IsProblemProcessingRequest.Equals(
						   y.IsProblemProcessingRequest) &&
						   x.RabbitMqAvailable.Equals(y.RabbitMqAvailable) &&
						   x.IsLastVersion.Equals(y.IsLastVersion) &&
						   string.Equals(x.LastSyncError, y.LastSyncError);
			}

			/// <summary>
			/// Returns the same hash for every state, which stays consistent with Equals whatever
			/// the property values are; hashed collections then decide by Equals alone.
			/// </summary>
			public int GetHashCode(ConnectionState obj)
			{
				return 0;
			}

			#endregion
		}

		#endregion
	}
}
