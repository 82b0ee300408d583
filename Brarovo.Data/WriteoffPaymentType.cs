/*
 * Payment type for write-offs that adds a reason, an account, an optional limit, an authorization
 * type, optional requirement flags, a document type and a cooking place type to PaymentType. Each
 * added property reads or writes its field with no checks.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Тип платежа: Списание
  /// </summary>
  [DataClass("WriteoffPaymentType")]
  public class WriteoffPaymentType : PaymentType 
  {
    private string reason;
    private Account account;
    /// <summary>
    /// Null unless assigned; no range is enforced.
    /// </summary>
    private int? limit;
    private PaymentAuthorizationType authorization;
    /// <summary>
    /// Nullable, so each of these two flags can be true, false or unset.
    /// </summary>
    private bool? isReasonRequired;
    private bool? isAuthRequired;
    private DocumentType documentType;
    private CookingPlaceType cookingPlaceType;

    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public WriteoffPaymentType()
    {
    }

    /// <summary>
    /// Only reason is set beyond PaymentType's fields; the other added fields stay null.
    /// </summary>
    public WriteoffPaymentType(Guid id, LocalizableValue name, bool printCheque, string chequeCaption, bool combinable, 
      PaymentGroup paymentGroup, PaymentProcessingType paymentProcessingType, string reason) : 
      base(id, name, printCheque, chequeCaption, combinable, paymentGroup, paymentProcessingType)
    {
      this.reason = reason;
    }

    /// <summary>
    /// Leaves reason and every other added field null.
    /// </summary>
    public WriteoffPaymentType(Guid id, LocalizableValue name, PaymentGroup paymentGroup) :
      base(id, name, paymentGroup)
    {
    }

    public string Reason
    {
      get { return reason; }
      set { reason = value; }
    }

    public Account Account
    {
      get { return account; }
      set { account = value; }
    }

    public int? Limit
    {
      get { return limit; }
      set { limit = value; }
    }

    public PaymentAuthorizationType Authorization
    {
      get { return authorization; }
      set { authorization = value; }
    }

    public bool? IsReasonRequired
    {
      get { return isReasonRequired; }
      set { isReasonRequired = value; }
    }

    public bool? IsAuthRequired
    {
      get { return isAuthRequired; }
      set { isAuthRequired = value; }
    }

    public DocumentType DocumentType
    {
      get { return documentType; }
      set { documentType = value; }
    }

    public CookingPlaceType CookingPlaceType
    {
      get { return cookingPlaceType; }
      set { cookingPlaceType = value; }
    }

  }
}
