/*
 * Converts between the server Gender object, the model Gender enum and localized display text,
 * throwing on values outside the three known cases.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class GenderExtensions
	{
		/// <summary>
		/// The server gender is an object, so it is matched by comparing it with the three
		/// predefined instances rather than by a switch.
		/// </summary>
		public static Gender ToEnum(this Brarovo.Data.Gender serverGender)
		{
			if (serverGender == null)
			{
				throw new ArgumentNullException(nameof(serverGender));
			}

			if (serverGender == Brarovo.Data.Gender.NOT_SPECIFIED)
			{
				return Gender.NotSelected;
			}

			if (serverGender == Brarovo.Data.Gender.MALE)
			{
				return Gender.Male;
			}

			if (serverGender == Brarovo.Data.Gender.FEMALE)
			{
				return Gender.Female;
			}

			// The message carries the underlying _Value of an unmatched server gender.
			throw new ArgumentOutOfRangeException(nameof(serverGender), "Actual value = " + serverGender._Value);
		}

		/// <summary>
		/// Reverses ToEnum. An enum value outside the three named members, such as a cast integer,
		/// throws.
		/// </summary>
		public static Brarovo.Data.Gender ToServerStatus(this Gender modelGender)
		{
			switch (modelGender)
			{
				case Gender.NotSelected:
					return Brarovo.Data.Gender.NOT_SPECIFIED;
				case Gender.Male:
					return Brarovo.Data.Gender.MALE;
				case Gender.Female:
					return Brarovo.Data.Gender.FEMALE;
				default:
					throw new ArgumentOutOfRangeException(nameof(modelGender), "Actual gender = " + modelGender);
			}
		}

		/// <summary>
		/// Returns the localized resource text for the gender, so the result follows the current
		/// resource culture.
		/// </summary>
		public static string ConvertToString(this Gender modelGender)
		{
			switch (modelGender)
			{
				case Gender.NotSelected:
					return BrdLocalResources.GenderNotSelected;
				case Gender.Male:
					return BrdLocalResources.GenderMale;
				case Gender.Female:
					return BrdLocalResources.GenderFemale;
				default:
					throw new ArgumentOutOfRangeException(nameof(modelGender), "Actual gender = " + modelGender);
			}
		}
	}
}
