/*
 * Search list entry for a courier. Its display text is built once in the constructor and adds the
 * courier's delivery count when that count is nonzero. The entry is never highlighted and has no
 * extra info lines.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Search;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Search
{
  public sealed class CourierSearchModel : StringSearchModel<ICourier>
  {
    public CourierSearchModel(SearchMatches<ICourier> matches, Func<IUser, Int32> getCourierDeliveriesCount)
      : base(matches)
    {
      // The base constructor already rejects a null matches before this check runs.
      if (matches == null)
      {
        throw new ArgumentNullException("matches");
      }

      if (getCourierDeliveriesCount == null)
      {
        throw new ArgumentNullException("getCourierDeliveriesCount");
      }

      SearchDetailedInfo = CalculateSearchDetailedInfo(matches.Object, getCourierDeliveriesCount);
    }

    public string SearchDetailedInfo { get; }

    public override string SearchDisplayName
    {
      get { return SearchDetailedInfo; }
    }

    public override bool IsHighlighted
    {
      get { return false; }
    }

    public override string AdditionalInfo
    {
      get { return null; }
    }

    public override string AdditionalBottomInfo
    {
      get { return null; }
    }

    private static string CalculateSearchDetailedInfo(ICourier courier, Func<IUser, Int32> getCourierDeliveriesCount)
    {
      if (courier.User == null)
      {
        return courier.Name;
      }

      // The delegate is called only here, once, so the shown count is a snapshot. For example, 3
      // deliveries fill the localized format with the name and 3, while 0 gives the plain name.
      var count = getCourierDeliveriesCount(courier.User);
      return count != 0 ? string.Format(BrdLocalResources.CustomerWithDeliveriesCountSearchDisplayNameFormat, courier.Name, count) : courier.Name;
    }
  }
}
