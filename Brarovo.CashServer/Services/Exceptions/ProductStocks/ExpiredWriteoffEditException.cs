/*
 * Plain Exception whose parameterless constructor always sets one fixed English message about an
 * expired writeoff edit.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions.ProductStocks
{
	public sealed class ExpiredWriteoffEditException : Exception
	{
		public ExpiredWriteoffEditException()
			: base("Product writeoff edit info is expired. It has been either cleaned up by timer or overwritten by another batch or writeoff.")
		{
		}
	}
}
