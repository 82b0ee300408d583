/*
 * Write-off payment item carrying a settable reason, employee, authorization data, optional ratio
 * and destination store. Each reference is resolved from XML through its own resolver type.
 */
using System.Xml.Serialization;
using Brarovo.CashServer.Services.EntityBuilders.CashRegister;
using Brarovo.Data.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IWriteoffPaymentItem : IPaymentItem
	{
		string Reason { get; set; }

		[XmlElement("Employee", ResolverType = typeof(UserResolver))]
		IUser Employee { get; set; }

		[XmlElement(ResolverType = typeof(AuthDataResolver))]
		IAuthData Auth { get; set; }

		/// <summary>
		/// Коэффициент списания
		/// </summary>
		int? Ratio { get; set; }

		[XmlElement(ResolverType = typeof(StoreResolver))]
		IStore DestinationStore { get; set; }
	}
}
