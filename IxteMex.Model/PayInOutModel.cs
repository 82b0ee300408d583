/*
 * Holds the state behind a cash pay-in or pay-out screen. The constructor checks the operation
 * type and the open session, then works out the action text, title and processing text from
 * whether the type is PAYIN, and whether a comment is required from the type's
 * MandatoryFrontComment. Inputs fixed at construction are exposed read-only. Editable state (the
 * comment, the processing flag, the sum-from-processor flag and the money numpad model) lives in
 * dependency properties, so bound UI sees every change. The numpad model is registered with
 * AddDisposable, so it is released together with this model.
 */
using System;
using JetBrains.Annotations;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Currency;
using JetBrains.Annotations;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Model
{
    internal sealed class PayInOutModel : DisposableModelBase<PayInOutModel>, IPayInOutModel
    {
        /// <summary>
        /// Read-only key: only this class can set the numpad model, through the private setter,
        /// while the public property at the next field exposes it for binding.
        /// </summary>
        private static readonly DependencyPropertyKey MoneyNumpadStatePropertyKey =
            RegisterReadOnly(o => o.MoneyNumpadState);

        public static readonly DependencyProperty MoneyNumpadStateProperty = MoneyNumpadStatePropertyKey.DependencyProperty;

        public static readonly DependencyProperty CommentProperty = Register(o => o.Comment);
        public static readonly DependencyProperty PayInOrOutProcessingProperty = Register(o => o.PayInOrOutProcessing);
        public static readonly DependencyProperty SetSumFromProcessorProperty = Register(o => o.SetSumFromProcessor);

        private readonly string title;
        private readonly bool requireComment;
        private readonly IUser counteragent;
        private readonly bool needCounteragentApprove;
        private readonly decimal exactSum;
        private readonly string doActionText;
        private readonly IPayInOutType payInOutType;
        private readonly ICafeSession session;
        private readonly string infoText;
        private readonly string operationProcessText;

        /// <summary>
        /// Авторизационные данные для чека.
        /// </summary>
        public IAuthData Auth { get; set; }

        /// <summary>
        /// Requires a non-null operation type and a non-null session that is not closed; any of
        /// these faults throws before any field is assigned.
        /// </summary>
        public PayInOutModel([NotNull] IPayInOutType payInOutType, [NotNull] ICafeSession session, IUser counteragent,
            bool needCounteragentApprove, decimal exactSum, string infoText)
        {
            if (payInOutType == null)
                throw new ArgumentNullException(nameof(payInOutType));
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            // A closed session is rejected with ArgumentException rather than
            // ArgumentNullException.
            if (session.IsClosed)
                throw new ArgumentException("session.IsClosed");

            this.session = session;
            this.payInOutType = payInOutType;
            this.counteragent = counteragent;
            this.needCounteragentApprove = needCounteragentApprove;
            this.exactSum = exactSum;
            this.infoText = infoText;
            // The numpad is capped at CurrencyHelper.MaxPayInOutSum, and AddDisposable ties its
            // lifetime to this model.
            MoneyNumpadState = AddDisposable(ModelFactory.GetMoneyValueInput(CurrencyHelper.MaxPayInOutSum,
                0m, 0m, false));
            Name = payInOutType.Name;

            // Any type other than PAYIN, including unknown values, is treated as a pay-out for
            // every text chosen below.
            var isPayIn = payInOutType.Type == TransactionType.PAYIN;
            doActionText = isPayIn ? CommonLocalResources.PayInAction : 
                CommonLocalResources.PayOutAction;
            // Only an explicit true makes the comment mandatory; any other value, null included,
            // leaves it optional.
            requireComment = payInOutType.MandatoryFrontComment == true;
            // The comment starts as the type's default comment and can then be edited through the
            // dependency property.
            Comment = payInOutType.Comment;
            // RequireComment reads the field assigned two lines above, so this call must stay
            // after that assignment.
            title = GetTitle(isPayIn, RequireComment);
            operationProcessText = isPayIn
                ? PayInOutLocalResources.PayInProcessing
                : PayInOutLocalResources.PayOutProcessing;
        }

        /// <summary>
        /// Picks one of four localized titles; for example, isPayIn false with requireComment true
        /// gives PayOutAndRequiredComment.
        /// </summary>
        private static string GetTitle(bool isPayIn, bool requireComment)
        {
            return isPayIn
                ? requireComment
                    ? PayInOutLocalResources.PayInAndRequiredComment
                    : PayInOutLocalResources.PayIn
                : requireComment
                    ? PayInOutLocalResources.PayOutAndRequiredComment
                    : PayInOutLocalResources.PayOut;
        }

        public string Title => title;

        public bool RequireComment => requireComment;

        public IUser Counteragent => counteragent;
        public bool NeedCounteragentApprove => needCounteragentApprove;
        public decimal ExactSum => exactSum;
        public string DoActionText => doActionText;
        public IPayInOutType PayInOutType => payInOutType;
        public ICafeSession Session => session;
        /// <summary>
        /// Unlike the other constructor inputs this is settable, and it starts as the operation
        /// type's name.
        /// </summary>
        public string Name { get; set; }

        public string InfoText => infoText;

        /// <summary>
        /// Текст выполняемой операции (напр., Внесение...).
        /// </summary>
        public string OperationProcessText => operationProcessText;

        public IMoneyValueInputModel MoneyNumpadState
        {
            get { return (IMoneyValueInputModel)GetValue(MoneyNumpadStateProperty); }
            private set { SetValue(MoneyNumpadStatePropertyKey, value); }
        }

        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }

        public bool PayInOrOutProcessing
        {
            get { return (bool)GetValue(PayInOrOutProcessingProperty); }
            set { SetValue(PayInOrOutProcessingProperty, value); }
        }

        public bool SetSumFromProcessor
        {
            get { return (bool)GetValue(SetSumFromProcessorProperty); }
            set { SetValue(SetSumFromProcessorProperty, value); }
        }
    }
}
