/*
 * Keeps the read-only state of one kitchen item group, such as its status, its time figures and
 * its display flags, as dependency properties, and derives the status and times from the group's
 * items. RecalculateStatus passes the statuses of the separate items to GroupStatusCalculator,
 * which reduces them to one combined status. The calculator picks the highest-priority cooking
 * status and the highest-priority urgency status, and gets or creates a status from the pair.
 * RecalculateRoundedTimeLeft sets the time properties from the separate items that are not
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Common.Ui.DependencyLib;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using Brarovo.Framework.Logging;

namespace IxteMex.Model.Kitchen
{
  internal abstract partial class KitchenProductsByColumnsModel<TKitchenItemsGroupKey> : KitchenProductsBaseModel,
    IKitchenProductsByColumnsModel
  {
    protected abstract partial class KitchenItemsGroupModel : DisposableModelBase<KitchenItemsGroupModel>,
      IKitchenItemsGroupModel
    {
      #region TimeLeft

      /// <summary>
      /// The key is private, so only this class can set TimeLeft, while the public TimeLeftProperty
      /// lets bindings read it; it starts at TimeSpan.Zero.
      /// </summary>
      private static readonly DependencyPropertyKey TimeLeftPropertyKey =
        RegisterReadOnly<TimeSpan>(o => o.TimeLeft, TimeSpan.Zero);
      public static readonly DependencyProperty TimeLeftProperty = TimeLeftPropertyKey.DependencyProperty;

      #endregion

      #region ElapsedTime

      private static readonly DependencyPropertyKey ElapsedTimePropertyKey =
        RegisterReadOnly<TimeSpan>(o => o.ElapsedTime, TimeSpan.Zero);

      public static readonly DependencyProperty ElapsedTimeProperty = ElapsedTimePropertyKey.DependencyProperty;
      #endregion

      #region Status

      /// <summary>
      /// No default is passed here, unlike TimeLeft, ElapsedTime and ProductSortMode, so the
      /// initial status comes from RegisterReadOnly.
      /// </summary>
      private static readonly DependencyPropertyKey StatusPropertyKey =
        RegisterReadOnly<KitchenProductStatus>(o => o.Status);

      #endregion

      #region ShowDeliveryComment

      private static readonly DependencyPropertyKey ShowDeliveryCommentPropertyKey =
        RegisterReadOnly<bool>(o => o.ShowDeliveryComment);

      #endregion

      #region ShowTabName

      private static readonly DependencyPropertyKey ShowTabNamePropertyKey = RegisterReadOnly<bool>(o => o.ShowTabName);

      #endregion

      #region ShowOriginName

      private static readonly DependencyPropertyKey ShowOriginNamePropertyKey =
        RegisterReadOnly<bool>(o => o.ShowOriginName);

      #endregion

      #region ShowExternal

      /// <summary>
      /// This key is registered against the ShowExternalNumber property even though the field is
      /// named ShowExternal.
      /// </summary>
      private static readonly DependencyPropertyKey ShowExternalPropertyKey =
        RegisterReadOnly<bool>(o => o.ShowExternalNumber);

      #endregion

      #region ShowGuestsByItems

      private static readonly DependencyPropertyKey ShowGuestsByItemsPropertyKey =
        RegisterReadOnly<bool>(o => o.ShowGuestsByItems);

      #endregion

      #region ShowCombo

      private static readonly DependencyPropertyKey ShowComboPropertyKey = RegisterReadOnly<bool>(
        o => o.ShowCombo);

      #endregion

      #region ProductSortMode

      private static readonly DependencyPropertyKey ProductSortModePropertyKey =
        RegisterReadOnly<KitchenProductSortMode>(o => o.ProductSortMode,
          KitchenProductSortMode.Default);

      #endregion

      private void RecalculateStatus()
      {
        // Only items with IsSeparate contribute, and ToArray gives the calculator a fixed
        // collection that it enumerates twice.
        Status =
          GroupStatusCalculator.CalculateStatus(items.Where(item => item.IsSeparate).Select(item => item.Status)
            .ToArray());
      }

      private void RecalculateRoundedTimeLeft()
      {
        // The local list shadows the items field, so the filter runs once and both aggregates
        // below use the same snapshot.
        var items = this.items.Where(item => item.IsSeparate && !item.Deleted).ToList();
        // The soonest deadline wins, so times left of 5 and 2 minutes give 2; an empty group shows
        // zero instead of throwing from Min.
        TimeLeft = items.Count == 0 ? TimeSpan.Zero : items.Min(item => item.TimeLeft);
        // The longest-running item sets the elapsed time, so 3 and 8 minutes give 8.
        ElapsedTime = items.Count == 0 ? TimeSpan.Zero : items.Max(item => item.ElapsedTime);
      }
    }

    private static partial class GroupStatusCalculator
    {
      private const KitchenProductCookingStatus CookingStatusWithMaxPriority
        = KitchenProductCookingStatus.Queued;

      private const KitchenProductCookingStatus CookingStatusWithMinPriority
        = KitchenProductCookingStatus.Cancelled;

      private const KitchenProductUrgencyStatus UrgencyStatusWithMaxPriority
        = KitchenProductUrgencyStatus.HardOverdue;

      private static KitchenProductCookingStatus Max(KitchenProductCookingStatus left, KitchenProductCookingStatus right)
      {
        // On equal priority the right argument is returned; priorities come from the
        // CookingStatusesToPriority map.
        return CookingStatusesToPriority[left] <= CookingStatusesToPriority[right] ? right : left;
      }

      private static KitchenProductUrgencyStatus? Max(KitchenProductUrgencyStatus? left,
        KitchenProductUrgencyStatus? right)
      {
        // A null urgency counts as absent, so the other side wins; two nulls give null.
        if (left == null)
          return right;
        if (right == null)
          return left;
        return UrgencyStatusesToPriority[left.Value] <= UrgencyStatusesToPriority[right.Value] ? right : left;
      }

      [NotNull]
      internal static KitchenProductStatus CalculateStatus([NotNull] IReadOnlyCollection<KitchenProductStatus> statuses)
      {
        // Starting from Cancelled means an empty collection yields Cancelled cooking status.
        var cookingStatus = CookingStatusWithMinPriority;
        // Duplicate cooking statuses cannot change a maximum, so each distinct value is compared
        // only once. For example, with {Cancelled, Queued} the result goes Cancelled, then Queued,
        // and the loop stops.
        foreach (var status in statuses.Distinct(x => x.CookingStatus))
        {
          cookingStatus = Max(cookingStatus, status.CookingStatus);
          // Nothing outranks Queued, so the loop stops once it is reached.
          if (cookingStatus == CookingStatusWithMaxPriority)
            break;
        }

        // Urgency is folded in its own pass, independent of cooking status, and starts from
        // UrgencyStatusWithMinPriority.
        var urgencyStatus = UrgencyStatusWithMinPriority;
        foreach (var status in statuses.Distinct(x => x.UrgencyStatus))
        {
          urgencyStatus = Max(urgencyStatus, status.UrgencyStatus);
          // HardOverdue is the top urgency, so no later status can change the result.
          if (urgencyStatus == UrgencyStatusWithMaxPriority)
            break;
        }

        // The two separately chosen maxima are combined into one KitchenProductStatus through
        // GetOrCreate.
        return KitchenProductStatus.GetOrCreate(cookingStatus, urgencyStatus);
      }
    }
  }
}
