/*
 * Carries the parts of one email to send: subject, body and receiver, plus delivery and order
 * numbers. All five are plain strings stored as given, and the receiver gets no format check.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("EmailSendingRequest")]
  public class EmailSendingRequest
  {
    private string subject;
    private string body;
    private string receiver;
    private string deliveryNumber;
    private string orderNumber;

    /// <summary>
    /// Protected and empty, so outside code other than subclasses must use the five-argument
    /// constructor.
    /// </summary>
    protected EmailSendingRequest() { }

    public EmailSendingRequest( string subject, string body, string receiver, string deliveryNumber, string orderNumber )
    {
      this.subject = subject;
      this.body = body;
      this.receiver = receiver;
      this.deliveryNumber = deliveryNumber;
      this.orderNumber = orderNumber;
    }

    public string Subject {
      get { return subject; }
      set { subject = value; }
    }

    public string Body {
      get { return body; }
      set { body = value; }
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
  }
}
