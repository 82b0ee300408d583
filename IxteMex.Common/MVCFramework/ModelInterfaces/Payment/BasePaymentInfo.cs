using System.Diagnostics;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Localization;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// Информация о платеже.
    /// </summary>
    [DebuggerDisplay("{ToActionLogString()}")]
    public abstract class BasePaymentInfo : IActionLogDisplayable
    {
        /// <summary>
        /// Сумма платежа.
        /// </summary>
        public abstract decimal? Sum { get; }

        /// <summary>
        /// Название платежа.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Возможность удаления. Пример, для кассовой сессии использовать не так важно, для карт лояльности - влияет на бонусы.
        /// Если true - данный платеж можно удалять.
        /// Если false - попытки удаления будут игнорироваться.
        /// </summary>
        public bool AllowDelete { get; }

        /// <summary>
        /// Возможность редактирования. Аналогично с <see cref="AllowDelete"/>.
        /// </summary>
        public bool AllowEdit { get; }

        /// <summary>
        /// Является ли платеж внешним? Правильно показывать банковские терминалы и т.д. и т.п.
        /// </summary>
        public virtual bool IsExternal => false;

        /// <summary>
        /// Выбран ли данный платеж как текущий?
        /// </summary>
        public virtual bool Selected => false;

        /// <summary>
        /// Создает экземпляр класса <see cref="BasePaymentInfo"/>.
        /// </summary>
        protected BasePaymentInfo(string name, bool allowDelete, bool allowEdit)
        {
            Name = name;
            AllowDelete = allowDelete;
            AllowEdit = allowEdit;
        }

        /// <summary>
        /// formatString receives three arguments: {0} is the payment type with currency name, {1}
        /// the special payment info, {2} the payment group's local name. A placeholder above {2}
        /// makes string.Format throw FormatException.
        /// </summary>
        protected static string GetPaymentInfoName(IPaymentItem item, string formatString)
        {
            return string.Format(formatString, item.GetPaymentTypeWithCurrencyName(), 
                item.GetSpecialPaymentInfo(), item.Type.PaymentGroup.GetLocalName());
        }

        /// <summary>
        /// Each factory pairs an entry kind with its own resource format. Only this one carries the
        /// selected flag.
        /// </summary>
        public static BasePaymentInfo GetPayment(IPaymentItem item, bool selected)
        {
            return new PaymentInfo(item, PaymentPageLocalResources.PaymentItemWrapperFormat, selected);
        }

        public static BasePaymentInfo GetExternalNonProcessed(IPaymentItem item)
        {
            return new ExternalNonProcessedPaymentInfo(item, PaymentPageLocalResources.ExternalPaymentItemWrapperFormat);
        }

        public static BasePaymentInfo GetExternalProcessed(IPaymentItem item)
        {
            return new ExternalProcessedPaymentInfo(item, PaymentPageLocalResources.ExternalProcessedPaymentItemWrapperFormat);
        }

        public static BasePaymentInfo GetPreliminary(IPaymentItem item)
        {
            return new PreliminaryInfo(item, PaymentPageLocalResources.PreliminaryPaymentItemWrapperFormat);
        }

        /// <summary>
        /// Bonuses take no format string; BonusInfo uses the bonus's own name.
        /// </summary>
        public static BasePaymentInfo GetBonus(BaseBonusItem item)
        {
            return new BonusInfo(item);
        }

        public static BasePaymentInfo GetPrepay(IPaymentItem item)
        {
            return new PrepayInfo(item, PaymentPageLocalResources.PrepaymentItemWrapperFormat);
        }

        public static BasePaymentInfo GetAutomatic(IPaymentItem item)
        {
            return new AutomaticPaymentInfo(item, PaymentPageLocalResources.AutomaticPaymentItemWrapperFormat);
        }

        /// <summary>
        /// Shown by DebuggerDisplay. Sum is formatted with the current culture, and a null Sum
        /// prints as nothing. For example, name "X" and sum 150.5 give "X, 150.5", or "X, 150,5"
        /// under a comma-decimal culture.
        /// </summary>
        public string ToActionLogString()
        {
            return string.Format("{0}, {1}", Name, Sum);
        }
    }
}
