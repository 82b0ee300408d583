/*
 * Sealed exception that carries a message together with the decimal AvailableAmount, stored as
 * given, so the catcher can report the quantity still in stock.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions.ProductStocks
{
	public sealed class NotEnoughProductAmountException : Exception
	{
	    private readonly decimal availableAmount;

	    public NotEnoughProductAmountException(string message, decimal availableAmount) : base(message)
	    {
	        this.availableAmount = availableAmount;
	    }

	    /// <summary>
		/// Количество продукта доступное в остатках
		/// </summary>
		public decimal AvailableAmount => availableAmount;
	}
}
