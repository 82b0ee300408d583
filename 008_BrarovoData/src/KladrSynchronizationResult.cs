/*
 * Holds a success flag, a nullable flag about already existing streets and three nullable street
 * counts. The parameterless constructor leaves Success false and everything else null, while the
 * other constructor sets all five fields at once. Each property is a plain accessor.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( "KladrSynchronizationResult" )]
	public class KladrSynchronizationResult
	{
		private bool success;
		/// <summary>
		/// Nullable, so null is a third state distinct from false, and readers should test HasValue
		/// before using the value.
		/// </summary>
		private bool? alreadyExistStreets;
		private int? kladrStreetsAmount;
		private int? matchedRmsStreetsAmount;
		private int? deletedRmsStreetsAmount;

		public KladrSynchronizationResult()
		{}

		public KladrSynchronizationResult( bool success, bool? alreadyExistStreets, int? kladrStreetsAmount, int? matchedRmsStreetsAmount, int? deletedRmsStreetsAmount )
		{
			this.success = success;
			this.alreadyExistStreets = alreadyExistStreets;
			this.kladrStreetsAmount = kladrStreetsAmount;
			this.matchedRmsStreetsAmount = matchedRmsStreetsAmount;
			this.deletedRmsStreetsAmount = deletedRmsStreetsAmount;
		}

		public bool Success
		{
			get
			{
				return success;
			}

			set
			{
				success = value;
			}
		}

		public bool? AlreadyExistStreets
		{
			get
			{
				return alreadyExistStreets;
			}

			set
			{
				alreadyExistStreets = value;
			}
		}

		public int? KladrStreetsAmount
		{
			get
			{
				return kladrStreetsAmount;
			}

			set
			{
				kladrStreetsAmount = value;
			}
		}

		public int? MatchedRmsStreetsAmount
		{
			get
			{
				return matchedRmsStreetsAmount;
			}

			set
			{
				matchedRmsStreetsAmount = value;
			}
		}

		public int? DeletedRmsStreetsAmount
		{
			get
			{
				return deletedRmsStreetsAmount;
			}

			set
			{
				deletedRmsStreetsAmount = value;
			}
		}
	}
}
