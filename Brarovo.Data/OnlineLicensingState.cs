/*
 * Stores licensing-check bookkeeping as a mutable data object: a chosen hardware identifier plus
 * four nullable timestamps for expiry and for the last, last successful and next checks. A new
 * instance has every field null, and nothing here checks the dates against each other.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass(nameof(OnlineLicensingState))]
	public class OnlineLicensingState {
		private string chosenHardwareId;
		private DateTime? expirationDate;
		private DateTime? lastSuccessfulCheckDate;
		private DateTime? lastCheckDate;
		private DateTime? nextCheckDate;

		public OnlineLicensingState() { }

		public string ChosenHardwareId
		{
			get { return chosenHardwareId; }
			set { chosenHardwareId = value; }
		}

		public DateTime? ExpirationDate
		{
			get { return expirationDate; }
			set { expirationDate = value; }
		}

		public DateTime? LastSuccessfulCheckDate
		{
			get { return lastSuccessfulCheckDate; }
			set { lastSuccessfulCheckDate = value; }
		}

		public DateTime? LastCheckDate
		{
			get { return lastCheckDate; }
			set { lastCheckDate = value; }
		}

		public DateTime? NextCheckDate
		{
			get { return nextCheckDate; }
			set { nextCheckDate = value; }
		}
	}
}
