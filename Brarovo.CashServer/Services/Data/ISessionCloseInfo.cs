/*
 * Cash session close record: book cash, close date and the parameters used, convertible to the
 * Brarovo.Data form.
 */
using System;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.EntityBuilders.CashRegister;
using Brarovo.Data.Attributes;

namespace Brarovo.CashServer.Services.Data
{
	public interface ISessionCloseInfo
	{
		decimal BookCash { get; }
		DateTime CloseDate { get; }
		ISessionCloseParameters CloseParameters { get; }
		Brarovo.Data.SessionCloseInfo ConvertTo();
	}
}
