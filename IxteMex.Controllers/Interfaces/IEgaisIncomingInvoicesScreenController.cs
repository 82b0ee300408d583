/*
 * A disposable screen controller whose one operation loads incoming-invoice data.
 */
using System;

namespace IxteMex.Controllers.Interfaces
{
	public interface IEgaisIncomingInvoicesScreenController : IDisposable
	{
		void LoadData();
	}
}
