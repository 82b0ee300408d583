/*
 * Lets a payment add-on, through a remoting proxy, write card details for reports and read and
 * write rollback and custom strings on one external payment item. Dispose only sets a flag and
 * leaves the item alone, so calling it twice is harmless. After that, every other member throws
 * ObjectDisposedException.
 */
extern alias IxteMexApiV7;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.V7.Extensions;
using IxteMex.Api.V7.Payment;

namespace IxteMex.Api.V7.Payment;
using IxteMexApiV7::IxteMex.Api;

sealed class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext, IDisposable
{
    public override object InitializeLifetimeService()
    {
        return null;
    }

    public PluginPaymentDataContext(IExternalPaymentItem item)
    {
        if (item == null) {
            throw new ArgumentNullException("item");
        }
        
        this.item = item;
    }

    #region IPaymentDataContext Members

    public void Dispose()
    {
        disposed = true;
    }

    public void SetInfoForReports(string cardNumber, string cardType)
    {
        if (disposed) {
            throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
        }

        // The card number is written before the card type, and neither value is checked for null
        // here.
        item.SetCardNumber(cardNumber);
        item.SetCardType(cardType);
    }
    
    public void SetRollbackData(string data)
    {
        if (disposed) {
            throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
        }
        
        // Passing null clears the stored value instead of being rejected.
        if (data == null) {
            item.RollbackData = null;
        } else if (data.Length > 5000) { //Limit data length
            throw new ArgumentException("Object to store is too large.", "data");
        } else {
            item.RollbackData = data;
        }
    }

    public string GetRollbackData()
    {
        if (disposed) {
            throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
        }
        
        return item.RollbackData;
    }

    public void SetCustomData(string data)
    {
        if (disposed) {
            throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
        }
        
        if (data == null) {
            item.CustomData = null;
        } else if (data.Length > 5000) { //Limit data length
            throw new ArgumentException("Object to store is too large.", "data");
        } else {
            item.CustomData = data;
        }
    }

    public string GetCustomData()
    {
        if (disposed) {
            throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
        }
        
        return item.CustomData;
    }

    #endregion

    private readonly IExternalPaymentItem item;
    /// <summary>
    /// This is false until Dispose runs, and nothing sets it back to false.
    /// </summary>
    private bool disposed;
}
