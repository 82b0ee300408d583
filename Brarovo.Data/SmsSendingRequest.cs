/*
 * Carries one SMS to send: its text and receiver, plus order context (delivery and order numbers,
 * an optional order id, a delivery status, an optional sum, a comment, and order type and source
 * strings) and a verification flag. Every field is stored as passed and has a public setter, so
 * the object can change after construction.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("SmsSendingRequest")]
  public class SmsSendingRequest
  {
    private string text;
    private string receiver;
    private string deliveryNumber;
    private string orderNumber;
    /// <summary>
    /// Null when no order id is supplied; nothing here checks it against OrderNumber or
    /// DeliveryNumber.
    /// </summary>
    private Guid? orderId;
    private DeliveryStatus deliveryStatus;
    private decimal? sum;
    private string comment;
    private string orderType;
    private string source;
    /// <summary>
    /// A plain bool, so it stays false unless the constructor or setter sets it, including after
    /// the protected parameterless constructor.
    /// </summary>
    private bool verificationSms;

    protected SmsSendingRequest() { }

    /// <summary>
    /// Takes eleven parameters in a fixed order, with several strings side by side, so swapping
    /// receiver, deliveryNumber or orderNumber at a call site still compiles.
    /// </summary>
    public SmsSendingRequest( string text, string receiver, string deliveryNumber, string orderNumber, Guid? orderId,
      DeliveryStatus deliveryStatus, decimal? sum, string comment, string orderType, string source, bool verificationSms )
    {
      this.text = text;
      this.receiver = receiver;
      this.deliveryNumber = deliveryNumber;
      this.orderNumber = orderNumber;
      this.orderId = orderId;
      this.deliveryStatus = deliveryStatus;
      this.sum = sum;
      this.comment = comment;
      this.orderType = orderType;
      this.source = source;
      this.verificationSms = verificationSms;
    }

    public string Text {
      get { return text; }
      set { text = value; }
    }

    public string Receiver {
      get { return receiver; }
      set { receiver = value; }
    }

    public string DeliveryNumber {
      get { return deliveryNumber; }
      set { deliveryNumber = value; }
    }

    public string OrderNumber {
      get { return orderNumber; }
      set { orderNumber = value; }
    }

    public Guid? OrderId {
      get { return orderId; }
      set { orderId = value; }
    }

    public DeliveryStatus DeliveryStatus {
      get { return deliveryStatus; }
      set { deliveryStatus = value; }
    }

    public decimal? Sum {
      get { return sum; }
      set { sum = value; }
    }

    public string Comment {
      get { return comment; }
      set { comment = value; }
    }

    public string OrderType {
      get { return orderType; }
      set { orderType = value; }
    }

    public string Source {
      get { return source; }
      set { source = value; }
    }

    public bool VerificationSms {
      get { return verificationSms; }
      set { verificationSms = value; }
    }
  }
}
