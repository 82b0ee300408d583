/*
 * Snapshot of a POS link's status, set entirely by one constructor call and read-only from
 * outside.
 */
using System;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	public class BraratroCard5PosState
	{
		public bool IsOnline { get; private set; }
		public bool IsPosServerAvailable { get; private set; }
		public bool IsDataExchangeWithPosEnabled { get; private set; }
		public DateTime? LastExchangeDate { get; private set; }
		/// <summary>
		/// True only when a last exchange date was supplied.
		/// </summary>
		public bool LastExchangeDateKnown => LastExchangeDate.HasValue;
        /// <summary>
        /// Nullable, but the constructor always assigns it from a plain bool, so it has a value on
        /// every instance.
        /// </summary>
        public bool? RabbitMqAvailable { get; private set; }
        public bool? IsLastVersion { get; private set; }

		public BraratroCard5PosState(bool isAvailable, bool isOffline, DateTime? lastExchangeDate,
            bool rabbitMqAvailable, bool isLastVersion, bool isDataExchangeWithPosEnabled)
		{
			IsPosServerAvailable = isAvailable;
			// Stored inverted: passing isOffline true makes IsOnline false.
			IsOnline = !isOffline;
			LastExchangeDate = lastExchangeDate;
            RabbitMqAvailable = rabbitMqAvailable;
            IsLastVersion = isLastVersion;
			IsDataExchangeWithPosEnabled = isDataExchangeWithPosEnabled;
		}
	}
}
