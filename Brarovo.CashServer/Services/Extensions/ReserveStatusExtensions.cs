using System;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extensions for the <see cref="ReserveStatus"/> enum.
	/// </summary>
	public static class ReserveStatusExtensions
	{
		/// <summary>
		/// Converts <see cref="Brarovo.Data.ReserveStatus"/> to model's <see cref="ReserveStatus"/>.
		/// </summary>
		/// <param name="serverStatus">Status to convert.</param>
		/// <exception cref="ArgumentNullException"><paramref name="serverStatus"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="serverStatus"/> cannot be converted.</exception>
		/// <returns>The converted value.</returns>
		public static ReserveStatus ToModelStatus(this Brarovo.Data.ReserveStatus serverStatus)
		{
			// Server statuses are reference objects compared by identity, so only the shared NEW,
			// EATING and CLOSED instances match. An equal copy would throw.
			if (ReferenceEquals(serverStatus, null))
				throw new ArgumentNullException(nameof(serverStatus));
			if (ReferenceEquals(serverStatus, Brarovo.Data.ReserveStatus.NEW))
				return ReserveStatus.New;
			if (ReferenceEquals(serverStatus, Brarovo.Data.ReserveStatus.EATING))
				return ReserveStatus.Eating;
			if (ReferenceEquals(serverStatus, Brarovo.Data.ReserveStatus.CLOSED))
				return ReserveStatus.Closed;
			// The message includes the status Id, because the object itself cannot be shown as an
			// enum value.
			throw new ArgumentOutOfRangeException(nameof(serverStatus),
				$"Actual status is {serverStatus.Id}");
		}

		/// <summary>
		/// Converts model's <see cref="ReserveStatus"/> to <see cref="Brarovo.Data.ReserveStatus"/>.
		/// </summary>
		/// <param name="status">Status to convert.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="status"/> cannot be converted.</exception>
		/// <returns>The converted value.</returns>
		public static Brarovo.Data.ReserveStatus ToServerStatus(this ReserveStatus status)
		{
			// This must stay the inverse of ToModelStatus. A model status not listed here throws.
			switch(status)
			{
				case ReserveStatus.New:
					return Brarovo.Data.ReserveStatus.NEW;
				case ReserveStatus.Eating:
					return Brarovo.Data.ReserveStatus.EATING;
				case ReserveStatus.Closed:
					return Brarovo.Data.ReserveStatus.CLOSED;
				default:
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}
	}
}
