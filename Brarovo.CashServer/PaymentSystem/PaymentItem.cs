/*
 * Models one payment on an order as an abstract entity whose status is driven through a lifecycle
 * by Process, Cancel and Storno, while subclasses supply the actual processing, cancel and storno
 * operations. Process moves a New item to Preliminary and then runs the subclass operation. If the
 * item is marked as processed externally, Process skips that operation and sets Approved directly.
 * A Cancel that arrives while the item is Preliminary only sets a private flag, and Process
 * performs the deferred cancel once its operation returns or fails with a BrarovoException. Storno
 * reverses an Approved item and reports failure as a returned message instead of throwing. Status
 * changes are persisted either by saving the base order with the lock token or by queuing changes
 * on the order multi-saver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using log4net;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

#nullable enable
namespace Brarovo.CashServer.PaymentSystem;

[CashServerDataClass]
public abstract class PaymentItem : global::Brarovo.Framework.Data.Entity, IPaymentItem
{
    private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(PaymentItem));
    [DontSerializeIfDefaultValue]
    private global::System.Guid creditCounteragentId;
    /// <summary>
    /// Replacement payment type installed by SetRealType; while it is null, Type falls back to
    /// BaseType.
    /// </summary>
    private global::Brarovo.CashServer.Services.Data.IPaymentType? realType;
    [DontSerializeIfDefaultValue]
    private bool prepay;
    [DontSerializeIfDefaultValue]
    public bool IsPreliminary { get; set; }
    public global::Brarovo.CashServer.Services.Data.CurrencyInfo? CurrencyInfo { get; private set; }
    [DefaultType(typeof(DonationInfo))]
    public global::Brarovo.CashServer.Services.Data.IDonationInfo DonationInfo { get; set; }
    public global::Brarovo.CashServer.Services.Data.IPaymentType BaseType { get; private set; }
    /// <summary>
    /// All type-dependent behaviour here goes through this property: discount flags, display names,
    /// the combinability check and close-info entries.
    /// </summary>
    public global::Brarovo.CashServer.Services.Data.IPaymentType Type => realType ?? BaseType;
    public decimal Sum { get; set; }
    public decimal? MaxSum { get; set; }
    public decimal? MinSum { get; set; }
    [DontSerializeIfDefaultValue]
    public bool IsWaiterDebt { get; set; }
    [DontSerializeIfDefaultValue]
    public bool IsExternal { get; set; }
    [DontSerializeIfDefaultValue]
    public bool IsProcessedExternally { get; set; }
    [DontSerializeIfDefaultValue]
    public bool IsFiscalizedExternally { get; set; }
    [DontSerializeIfDefaultValue]
    public bool IsFiscalizedLocally { get; set; }
    [DontSerializeIfDefaultValue]
    public bool IsAutomatic { get; set; }

    public global::System.Guid CreditCounteragentId
    {
        get
        {
            return creditCounteragentId;
        }
        // Setting the id also looks the user up among server entities. When a user is found,
        // Comment is overwritten with that user's name and card. When no user is found, Comment
        // keeps whatever value it had before.
        set
        {
            creditCounteragentId = value;
            global::Brarovo.CashServer.Services.Data.IUser user = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IUser>(CreditCounteragentId);
            if (user != null)
            {
                Comment = string.Format(global::IxteMex.Localization.Resources.ChequeLocalResources.CounteragentNameCardFormat, user.Name, user.Card);
            }
        }
    }

    /// <summary>
    /// Read-only view of the prepay flag, which changes only through SetIsPrepay.
    /// </summary>
    public bool Prepay
    {
        get
        {
            return prepay;
        }
    }
    [DontSerializeIfDefaultValue]
    public global::System.Guid SessionId { get; set; }
    [DontSerializeIfDefaultValue]
    public bool CreditCounteragentCardSlided { get; set; }
    public string Comment { get; private set; }

    /// <summary>
    /// Throws before any state is set when paymentType is null. IsProcessedAsDiscount starts as the
    /// type's ProcessAsDiscount whether or not the item is a prepay, and SetIsPrepay later
    /// recomputes it.
    /// </summary>
    protected PaymentItem(global::System.Guid id, global::Brarovo.CashServer.Services.Data.IPaymentType paymentType, decimal sum, global::System.Guid? guestId)
    {
        if (paymentType == null)
        {
            throw new global::System.ArgumentNullException("paymentType");
        }
        base.Id = id;
        Status = PaymentItemStatus.New;
        Sum = sum;
        BaseType = paymentType;
        GuestId = guestId;
        IsProcessedAsDiscount = paymentType.ProcessAsDiscount;
    }

    /// <summary>
    /// The chained constructor runs first, so a null paymentType is reported before a null
    /// currencyInfo.
    /// </summary>
    protected PaymentItem(global::System.Guid id, global::Brarovo.CashServer.Services.Data.IPaymentType paymentType, global::Brarovo.CashServer.Services.Data.CurrencyInfo currencyInfo, decimal sum, global::System.Guid? guestId)
        : this(id, paymentType, sum, guestId)
    {
        if (currencyInfo == null)
        {
            throw new global::System.ArgumentNullException("currencyInfo");
        }
        CurrencyInfo = currencyInfo;
    }

    /// <summary>
    /// Only Status is initialised here; BaseType, Sum and the other members keep their defaults
    /// unless assigned elsewhere.
    /// </summary>
    protected PaymentItem()
    {
        Status = PaymentItemStatus.New;
    }

    public void SetNewGuestId(global::System.Guid? guestId)
    {
        GuestId = guestId;
    }

    /// <summary>
    /// Both discount flags become true only when the item is a prepay and the current Type asks for
    /// the behaviour. For example, SetIsPrepay(false) clears an IsProcessedAsDiscount that the
    /// constructor had set to true. The flags read Type at call time, so a later SetRealType does
    /// not update them.
    /// </summary>
    public void SetIsPrepay(bool isPrepay = true)
    {
        prepay = isPrepay;
        IsProcessedAsDiscount = isPrepay && Type.ProcessAsDiscount;
        IsFiscalizedAsDiscount = isPrepay && Type.FiscalizeAsDiscount;
    }

    /// <summary>
    /// Set only by Cancel while Status is Preliminary. Process reads it after the processing
    /// operation returns or throws, and then runs the deferred cancel.
    /// </summary>
    [DontSerializeIfDefaultValue]
    private bool RollBackOnFinish { get; set; }

    public global::Brarovo.Data.PaymentItemStatus Status { get; protected set; }
    public global::Brarovo.Data.TaxationSystem TaxationSystem { get; set; }

    public virtual string GetSpecialPaymentInfo()
    {
        return string.Empty;
    }

    public string GetPaymentTypeWithCurrencyName()
    {
        return Type.GetNameWithCurrency(CurrencyInfo?.Currency);
    }

    public string GetPaymentTypeWithDonationName()
    {
        string paymentTypeName = GetPaymentTypeWithCurrencyName();
        if (this.DonationInfo != null)
        {
            return string.Format(global::IxteMex.Localization.Resources.PaymentPageLocalResources.PaymentTypeAndDonationFormat, paymentTypeName, this.DonationInfo.DonationType.Name);
        }
        return paymentTypeName;
    }

    public virtual bool AsyncProcessSupported
    {
        get
        {
            return true;
        }
    }

    public virtual bool CanPaySilently(IBaseOrder? order)
    {
        return false;
    }

    public virtual void CompleteOrderTransaction(IOrderPaymentTransaction orderPaymentTransaction)
    {
    }

    /// <summary>
    /// Subclass hooks invoked by Process, Cancel and Storno after those methods have checked and,
    /// where applicable, updated Status. Only the processing hook receives the multi-saver for
    /// queuing its own changes.
    /// </summary>
    protected abstract void ExecuteProcessingOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession? cafeSession, IUser? cashier, IOrderMultiSaver orderSaver, global::System.Action<string>? changeProgressBarMessage = null);
    protected abstract void ExecuteCancelOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession? cafeSession, IUser? cashier, global::System.Action<string>? changeProgressBarMessage = null);
    protected abstract void ExecuteStorningOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession? cafeSession, IUser? cashier, global::System.Action<string>? changeProgressBarMessage = null);

    /// <summary>
    /// Unlike Process, which queues changes on the multi-saver, this saves the base order
    /// immediately with the token.
    /// </summary>
    protected virtual void Approve(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
    {
        Status = PaymentItemStatus.Approved;
        orderBuilder.ToBaseOrder().Save(token);
    }

    public void Process(IBaseOrderBuilder orderBuilder, ICafeSession? cafeSession, IUser? cashier, IOrderMultiSaver orderSaver, ILockedObjectsToken token, global::System.Action<string>? changeProgressBarMessage = null)
    {
        Log.Debug("Processing " + this + ".");
        // A repeated call on an Approved item only logs a warning and returns.
        if (Status == PaymentItemStatus.Approved)
        {
            Log.Warn("Payment item " + this + " is already processed.");
            return;
        }
        // Any other status, such as Bailed, Removed or a storno state, marks the whole order as
        // Problem, queues that change and then throws.
        if (Status.NotIn(PaymentItemStatus.New, PaymentItemStatus.Preliminary, PaymentItemStatus.Problem))
        {
            orderBuilder.Status = OrderStatus.Problem;
            orderSaver.AddChanges(orderBuilder, token);
            throw new global::System.InvalidOperationException(string.Format("Invalid payment item status for processing: {0}.", Status));
        }
        // Only New moves to Preliminary here. Preliminary and Problem items are processed again
        // without a status change.
        if (Status == PaymentItemStatus.New)
        {
            IsPreliminary = false;
            Status = PaymentItemStatus.Preliminary;
            orderSaver.AddChanges(orderBuilder, token);
        }
        // An externally processed item is approved without calling the subclass operation.
        if (IsProcessedExternally)
        {
            Log.Info("Payment item processed externally. ExecuteProcessingOperation skipped.");
            Status = PaymentItemStatus.Approved;
            orderSaver.AddChanges(orderBuilder, token);
            return;
        }
        try
        {
            ExecuteProcessingOperation(orderBuilder, token, cafeSession, cashier, orderSaver, changeProgressBarMessage);
            // When Cancel ran during processing, the cancel is repeated now against the status the
            // operation left behind. An Approved item becomes Bailed and gets the cancel
            // operation. An item still Preliminary just sets the flag again.
            if (RollBackOnFinish)
            {
                Cancel(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage);
            }
        }
        catch (BrarovoException)
        {
            // A BrarovoException during processing is dropped if a cancel is already pending.
            // Other exception types always propagate.
            if (RollBackOnFinish)
            {
                Cancel(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage);
                return;
            }
            throw;
        }
    }

    public void Cancel(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession? cafeSession, IUser? cashier, global::System.Action<string>? changeProgressBarMessage = null)
    {
        Log.Debug("Cancelling " + this + ".");
        // The branch chosen depends on how far the item has progressed in the lifecycle.
        switch (Status)
        {
            // A New item never reached processing, so it is simply removed from the order.
            case PaymentItemStatus.New:
                DeleteItem(orderBuilder, token);
                break;
            case PaymentItemStatus.Problem:
            case PaymentItemStatus.Approved:
            case PaymentItemStatus.Storno:
                // An item processed externally is removed without the subclass cancel operation.
                if (IsProcessedExternally)
                {
                    Log.Info("Payment item processed externally. ExecuteCancelOperation skipped.");
                    DeleteItem(orderBuilder, token);
                    break;
                }
                // Bailed is saved before the cancel operation runs, so the stored order already
                // shows the cancel even if that operation fails.
                Status = PaymentItemStatus.Bailed;
                orderBuilder.ToBaseOrder().Save(token);
                ExecuteCancelOperation(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage);
                break;
            // Processing is still under way, so the cancel is only recorded and Process carries it
            // out later.
            case PaymentItemStatus.Preliminary:
                RollBackOnFinish = true;
                break;
            // Statuses such as Bailed, Removed, StornoStarted and StornoResolved cannot be
            // cancelled.
            default:
                throw new BrarovoException(string.Format("Invalid payment item status for cancelling: {0}.", Status));
        }
    }

    /// <summary>
    /// Returns null on success and the exception message on failure; any exception raised inside is
    /// caught rather than rethrown. When needSaveOrder is false, no status change is saved here,
    /// and persisting them is left to the caller.
    /// </summary>
    public string? Storno(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession? cafeSession, IUser? cashier, global::System.Action<string>? changeProgressBarMessage, bool needSaveOrder = true)
    {
        string? error = null;
        try
        {
            Log.Debug("Storning " + this + ".");
            if (Status != PaymentItemStatus.Approved)
            {
                throw new BrarovoException(string.Format("Invalid payment item status for storning: {0}.", Status));
            }
            if (IsProcessedExternally)
            {
                Log.Info("Payment item processed externally. ExecuteStorningOperation skipped.");
                Status = PaymentItemStatus.StornoResolved;
                if (needSaveOrder)
                {
                    orderBuilder.ToBaseOrder().Save(token);
                }
                return null;
            }
            // StornoStarted is saved before the operation runs. Nothing in the catch blocks resets
            // it, so a failed storno leaves the item in StornoStarted.
            Status = PaymentItemStatus.StornoStarted;
            if (needSaveOrder)
            {
                orderBuilder.ToBaseOrder().Save(token);
            }
            ExecuteStorningOperation(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage);
            Status = PaymentItemStatus.StornoResolved;
            if (needSaveOrder)
            {
                orderBuilder.ToBaseOrder().Save(token);
            }
            Log.Debug("Processed payment item storno: " + this + ".");
        }
        catch (BrarovoException ex)
        {
            Log.Debug("Failed payment item storno: " + this + ".");
            error = ex.Message;
        }
        catch (global::System.Exception ex2)
        {
            Log.Debug("Failed payment item storno: " + this + ".", ex2);
            error = ex2.Message;
        }
        return error;
    }

    /// <summary>
    /// The base class accepts any sum by returning an empty string.
    /// </summary>
    public virtual string ValidateSum(IBaseOrder? order, decimal newSum)
    {
        return string.Empty;
    }

    public virtual void ValidateOrder(IBaseOrder? currentOrder)
    {
        ValidateCombinable(currentOrder);
    }

    public void ValidateCombinable(IBaseOrder? currentOrder)
    {
        // Passes the types of the order's payments, extended with this item's Type through
        // ContinueWith, to the payment service. A false First rejects the combination, and Second
        // supplies the text for the error.
        Pair<bool, string> nonCombinablePaymentTypes = ServiceFactory.Instance.Payment.CheckNonCombinablePaymentTypes(currentOrder.Payments.Select((IPaymentItem item) => item.Type).ContinueWith(Type).ToList());
        if (!nonCombinablePaymentTypes.First)
        {
            throw new Data.ValidationException(string.Format(global::IxteMex.Localization.Resources.CashServerLocalResources.PaymentItemUncombinableTypesErrorTemplate, nonCombinablePaymentTypes.Second));
        }
    }

    protected virtual string CancelMessage
    {
        get
        {
            return global::IxteMex.Localization.Resources.PaymentPageLocalResources.SignatureDenied;
        }
    }

    public void AddToEvent(IBaseOrderBuilder orderBuilder, IOrderCloseParameters parameters)
    {
        // Delegates to the payment type, passing this item so that the type can build its own
        // close-info entry.
        Type.AddCloseInfoEntry(orderBuilder, parameters, this);
    }

    public override string ToString()
    {
        if (this.DonationInfo != null)
        {
            // The null-conditional on Type lets ToString run even when no type has been assigned,
            // printing an empty Guid in that case.
            return string.Format("{0}[{1}] of type [{2}] and donation type [{3}]", base.GetType().Name, base.Id, Type?.Id ?? global::System.Guid.Empty, this.DonationInfo.DonationType.Id);
        }
        return string.Format("{0}[{1}] of type [{2}]", base.GetType().Name, base.Id, Type?.Id ?? global::System.Guid.Empty);
    }

    public virtual bool SupportsResetProcessedStatus
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the item to New only when the subclass opts in and the item is Approved. This method
    /// saves nothing.
    /// </summary>
    public virtual void RollbackProcessedStatus(IBaseOrder order)
    {
        if (SupportsResetProcessedStatus && Status == PaymentItemStatus.Approved)
        {
            Status = PaymentItemStatus.New;
        }
    }

    public abstract void RollbackProblemPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token);
    public abstract void RollbackFailedPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, IOrderMultiSaver orderSaver);
    [DontSerializeIfDefaultValue]
    public bool FailedToRemovePrepayOnStorno { get; set; }
    public virtual bool AllowDelete => true;
    public global::System.Guid? GuestId { get; private set; }
    [DefaultType(typeof(Data.CashRegister))]
    public global::Brarovo.CashServer.Services.Data.ICashRegister CashRegister { get; set; }
    public global::Brarovo.CashServer.Services.Data.OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }
    [DontSerializeIfDefaultValue]
    [DefaultType(typeof(BankTransactionDetails))]
    public global::Brarovo.CashServer.Services.Data.Payment.IBankTransactionDetails BankTransactionDetails { get; set; }
    [DontSerializeIfDefaultValue]
    public bool IsProcessedAsDiscount { get; private set; }
    [DontSerializeIfDefaultValue]
    public bool IsFiscalizedAsDiscount { get; private set; }

    /// <summary>
    /// Changes what Type returns from now on. Discount flags computed earlier are not recalculated.
    /// </summary>
    public void SetRealType(global::Brarovo.CashServer.Services.Data.IConfigurablePaymentType configurablePaymentType)
    {
        realType = configurablePaymentType;
    }

    /// <summary>
    /// Marks the item Removed and detaches it from the donation list if it carries DonationInfo, or
    /// from the payment list otherwise. It then saves the base order with the token.
    /// </summary>
    protected void DeleteItem(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
    {
        Status = PaymentItemStatus.Removed;
        if (this.DonationInfo != null)
        {
            orderBuilder.Donations.Remove(this);
        }
        else
        {
            orderBuilder.Payments.Remove(this);
        }
        orderBuilder.ToBaseOrder().Save(token);
    }
}
#nullable disable
