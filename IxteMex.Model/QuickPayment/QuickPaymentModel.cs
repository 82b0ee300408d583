/*
 * Builds the quick-payment panel for one order. The constructor matches configured quick-payment
 * buttons by name against the payment types currently available for the order and keeps the
 * matches as button models. It then derives a column count from how many buttons were kept. CanPay
 * is never set directly: a static dependency tracker recomputes it whenever Buttons, the order's
 * CanPay or the active session's permissions change. Buttons is filled before StartTracking
 * because CalculateCanPay reads Buttons.Count.
 */
using Brarovo.Framework;

namespace IxteMex.Model.QuickPayment
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Media;
  using Brarovo.CashServer.Services.Config;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Extensions;
  using Common.Ui.DependencyTracking;
  using Common.Ui.MvcFramework;
  using Common.Ui.Resources.Theme;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment;
  using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
  using ObjectPath = Brarovo.Framework.Common.ObjectPaths.ObjectPath;

  using Brarovo.Data;

  internal sealed class QuickPaymentModel : DisposableModelBase<QuickPaymentModel>, IQuickPaymentModel
  {
    private static readonly DependenciesTracker<QuickPaymentModel> Tracker = new DependenciesTracker<QuickPaymentModel>();

    /// <summary>
    /// The cap is applied after empty slots and disabled cash duplicates are filtered out, so up to
    /// six usable buttons remain.
    /// </summary>
    private const int ButtonsMax = 6;

    private readonly IOrderModel order;

    private static readonly DependencyPropertyKey ButtonsPropertyKey =
      RegisterReadOnly(m => m.Buttons);
    public static readonly DependencyProperty ButtonsProperty = ButtonsPropertyKey.DependencyProperty;

    public IReadOnlyCollection<IQuickPaymentButtonModel> Buttons
    {
      get { return (IReadOnlyCollection<IQuickPaymentButtonModel>)GetValue(ButtonsProperty); }
      private set { SetValue(ButtonsPropertyKey, value); }
    }

    private static readonly DependencyPropertyKey CanPayPropertyKey = RegisterReadOnly(m => m.CanPay, false);
    public static readonly DependencyProperty CanPayProperty = CanPayPropertyKey.DependencyProperty;

    public bool CanPay
    {
      get { return (bool)GetValue(CanPayProperty); }
    }

    private static readonly DependencyPropertyKey ColumnsPropertyKey =
      RegisterReadOnly(m => m.Columns, 3);
    public static readonly DependencyProperty ColumnsProperty = ColumnsPropertyKey.DependencyProperty;

    public int Columns
    {
      get { return (int)GetValue(ColumnsProperty); }
      private set { SetValue(ColumnsPropertyKey, value); }
    }

    static QuickPaymentModel()
    {
      // Registers CanPay as the result of CalculateCanPay; the paths that follow are the inputs
      // whose changes trigger recomputation.
      Tracker.AddDependency(
        CanPayPropertyKey,
        m => m.CalculateCanPay(),
        ButtonsProperty,
        ObjectPath.Create((QuickPaymentModel m) => m.order).Combine(OrderModel.CanPayProperty),
        ObjectPath.Create((QuickPaymentModel _) => ModelFactory.ActiveSession.CurrentUserPermissions));
    }

    public QuickPaymentModel(IOrderModel order)
    {
      this.order = order;
      Buttons = Array.Empty<IQuickPaymentButtonModel>();
      LoadButtons();

      // Columns depends on the final button count, so it is computed only after LoadButtons.
      Columns = CalcColumns();

      StartTracking(Tracker);
    }

    private void LoadButtons()
    {
      var order = this.order.Builder;

      // The current or fixed rates are turned into a dictionary and passed to the availability
      // lookup.
      var currencyRates = Services.CurrencyRates.GetCurrentOrFixedCurrencyRates(order).ToDictionary(p => p.Key, p => p.Value);

      // Distinct drops repeated payment type objects, so a config button is not joined to the same
      // type twice.
      var availablePaymentTypes = Services.Payment.GetAvailablePayments(order, currencyRates)
        .Select(x => x.PaymentType)
        .Distinct()
        .ToArray();

      // This flag carries state across the join's projections, so the result depends on the join
      // yielding matches in config-button order.
      var cashAdded = false;
      // This is an inner join on name, so a config button whose name matches no available type
      // produces no button.
      Buttons = ServiceFactory.Instance.Config.CashServerConfig.QuickPaymentButtons.Join(
          availablePaymentTypes,
          cfgBtn => cfgBtn.Name,
          paymentType => paymentType.Name,
          (cfgBtn, paymentType) =>
          {
            var paymentTypeLocal = paymentType;
            var definedSum = cfgBtn.DefinedSum;

            if (paymentTypeLocal is ICashPaymentType
                || paymentTypeLocal is IConfigurablePaymentType confPt
                && confPt.BasePaymentType is ICashPaymentType)
            {
              // кнопка наличных может быть одна или несколько конфигурированных
              // - если обычная, то доступна одна обычная, и все конфигурированные. В этом случае первой кнопке присвоена обычная наличка
              if (cashAdded)
              {
                // для последующих конфигурированных кнопок наличных - сумма наличных определена конфигом
                if (cfgBtn.DefinedSum.GetValueOrDefault() == 0m)
                {
                  // отключить вторую и все последующие кнопки обычных наличных
                  paymentTypeLocal = null;
                }
              }

              // For example, with config buttons plain cash, cash with sum 500, then plain cash:
              // the first gets a null sum, the second keeps 500, and the third, whose sum defaults
              // to 0, gets a null type and is dropped.
              if (!cashAdded)
              {
                // для первой кнопки наличных - сумму берем из ревизии
                definedSum = null;
              }

              cashAdded = true;
            }
            else if (paymentTypeLocal is INonCashPaymentType)
            {
              // типы оплат отличные от наличных обрабатываются стандартно
              //  (определим и конфигурированные типы - кроме наличных)
            }
            else
            {
              // "пустая" кнопка - не конфигурированный ни одним способом слот на экране быстрой оплаты
              paymentTypeLocal = null;
            }

            // Null payment types are filtered out after this projection and before Take, so
            // disabled slots do not use up one of the six places. Unparseable colour codes fall
            // back to theme brushes.
            return new
            {
              paymentType = paymentTypeLocal,
              definedSum = definedSum,
              background = GetBrush(cfgBtn.Background) ?? ThemeManager.Block_Normal_Background,
              foreground = GetBrush(cfgBtn.Foreground) ?? ThemeManager.Block_Normal_Foreground,
            };
          })
        .Where(x => x.paymentType != null)
        .Take(ButtonsMax)
        .Select(x => new QuickPaymentButtonModel(x.definedSum, x.paymentType, x.background, x.foreground))
        .ToList();
    }

    private bool CalculateCanPay()
    {
      // Paying needs at least one button, an order that is payable or is a fast-food order, and
      // the CAN_AUTH_PAYMENT permission.
      if (Buttons.Count > 0 
          && (order.CanPay || order.IsFastFoodOrder) 
          && (ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_AUTH_PAYMENT)))
      {
        // в заказе не должно быть платежей со статусом "Неудача"
        return !order.Builder.HasFailedPayments();
      }

      return false;
    }

    private int CalcColumns()
    {
      // For example, 4 buttons give a 2x2 grid and 1 button gives 1 column, while 0, 3, 5 or 6
      // buttons give 3 columns.
      switch (Buttons.Count)
      {
        case 1:
          return 1;

        case 2:
        case 4:
          return 2;

        default:
          return 3;
      }
    }

    /// <summary>
    /// Returns null for a null code or for any code whose conversion throws, because the exception
    /// is swallowed, which lets the caller substitute a theme brush.
    /// </summary>
    private SolidColorBrush GetBrush(string code)
    {
      if (code != null)
        try
        {
          return new SolidColorBrush((Color)ColorConverter.ConvertFromString(code));
        }
        catch
        {
        }

      return null;
    }
  }
}
