/*
 * Search list entry for a courier. Its display text is computed once in the constructor and then
 * reused by SearchDisplayName and by the action-log text. The counting function is called at most
 * once, and only when the courier has a linked user.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Search;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search
{
	public sealed class CourierSearchModel : StringSearchModel<ICourier>
	{
		public CourierSearchModel(SearchMatches<ICourier> matches, Func<IUser, int> getCourierDeliveriesCount)
			: base(matches)
		{
			if (matches == null)
			{
				throw new ArgumentNullException("matches");
			}
			if (getCourierDeliveriesCount == null)
			{
				throw new ArgumentNullException("getCourierDeliveriesCount");
			}
			this.SearchDetailedInfo = CourierSearchModel.CalculateSearchDetailedInfo(matches.Object, getCourierDeliveriesCount);
		}

		public string SearchDetailedInfo { get; }

		public override string SearchDisplayName
		{
			get
			{
				return this.SearchDetailedInfo;
			}
		}

		public override bool IsHighlighted
		{
			get
			{
				return false;
			}
		}

		public override string AdditionalInfo { get { return null; } }

		public override string AdditionalBottomInfo { get { return null; } }

		/// <summary>
		/// Falls back to the bare courier name when there is no linked user or the count is 0.
		/// Otherwise the localized format receives the name and the count, for example the name
		/// with 3 deliveries.
		/// </summary>
		private static string CalculateSearchDetailedInfo(ICourier courier, Func<IUser, int> getCourierDeliveriesCount)
		{
			if (courier.User == null)
			{
				return courier.Name;
			}
			int deliveriesCount = getCourierDeliveriesCount(courier.User);
			if (deliveriesCount == 0)
			{
				return courier.Name;
			}
			return string.Format(BrdLocalResources.CustomerWithDeliveriesCountSearchDisplayNameFormat, courier.Name, deliveriesCount);
		}
	}
}
