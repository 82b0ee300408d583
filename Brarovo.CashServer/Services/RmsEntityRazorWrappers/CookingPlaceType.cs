/*
 * Print template view of a cooking place type, forwarding its name and splitting its cooking time
 * into the normal and peak durations.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Wrappers = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
	internal sealed class CookingPlaceType : Wrappers.ICookingPlaceType
	{
		private readonly ICookingPlaceType cookingPlaceType;

		internal CookingPlaceType(ICookingPlaceType cookingPlaceType)
		{
			if(cookingPlaceType == null)
				throw new ArgumentNullException("cookingPlaceType");

			this.cookingPlaceType = cookingPlaceType;
		}

		public string Name
		{
			get { return cookingPlaceType.Name; }
		}

		public TimeSpan CookingTimeNormal
		{
			get { return cookingPlaceType.CookingTime.Normal; }
		}

		public TimeSpan CookingTimePeak
		{
			get { return cookingPlaceType.CookingTime.Peak; }
		}
	}
}
