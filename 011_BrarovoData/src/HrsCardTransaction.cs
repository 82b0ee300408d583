/*
 * Card transaction that adds a guest name, a guest identifier and a room number, all plain
 * strings, to the shared fields of CardTransaction.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("HrsCardTransaction")]
	public class HrsCardTransaction : CardTransaction
	{

		private string guestName;
		private string guestHrsIdentifier;
		private string roomNumber;

		/// <summary>
		/// Protected rather than public with an Obsolete warning, so only subclasses or reflection
		/// can create an empty instance.
		/// </summary>
		protected HrsCardTransaction() { }

		/// <summary>
		/// The base constructor runs first with the shared values; the three guest strings are then
		/// stored unchecked, so null values pass through.
		/// </summary>
		public HrsCardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem,
			CardTransactionType type, decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId,
			string guestName, string guestHrsIdentifier, string roomNumber) : base(id, department, date, paymentSystem, type, sum,
				executed, accepted, verified, originalTransactionId)
		{
			this.guestName = guestName;
			this.guestHrsIdentifier = guestHrsIdentifier;
			this.roomNumber = roomNumber;
		}

		/// <summary>
		/// Sets only id and date; the guest strings stay null until they are set.
		/// </summary>
		public HrsCardTransaction(Guid id, DateTime date) : base(id, date) { }

		#region Properties
		public string GuestName
		{
			get { return guestName; }

			set { guestName = value; }
		}

		public string GuestHrsIdentifier
		{
			get { return guestHrsIdentifier; }

			set { guestHrsIdentifier = value; }
		}

		public string RoomNumber
		{
			get { return roomNumber; }

			set { roomNumber = value; }
		}
		#endregion
	}
}
