using System;

namespace Brarovo.CashServer.Services.Exceptions
{
	/// <summary>
	/// Пометка "Выделить" заказа. Исключение-предупреждение о том, что лимит пометок был достигнут.
	/// </summary>
	public class OrderMarkLimitReachedException : Exception
	{
	    /// <summary>
	    /// The limit of 128 is written into the message text only; nothing here enforces it.
	    /// </summary>
	    public OrderMarkLimitReachedException() : base($"The maximum number of marked items ({128}) in the order has been reached")
	    {
	    }
	}
}
