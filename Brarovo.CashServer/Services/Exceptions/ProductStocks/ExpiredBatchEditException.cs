/*
 * Plain Exception whose parameterless constructor always sets one fixed English message about an
 * expired batch edit.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions.ProductStocks
{
	public sealed class ExpiredBatchEditException : Exception
	{
        public ExpiredBatchEditException()
			: base("Product batch edit info is expired. It has been either cleaned up by timer or overwritten by another batch or writeoff.")
        {
        }
	}
}
