/*
 * Payment type for write-offs that names its account and cooking place type, both resolved from
 * XML. It adds a document type, an authorization kind, and nullable flags for whether a reason and
 * an authorization are required.
 */
using System.Xml.Serialization;
using Brarovo.CashServer.Services.EntityBuilders.CashRegister;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Data.Attributes;

namespace Brarovo.CashServer.Services.Data
{
	public interface IWriteoffPaymentType : IPaymentType
	{
		[XmlElement(ResolverType = typeof(AccountResolver))]
		IAccount Account { get; }

		[XmlElement(ResolverType = typeof(CookingPlaceTypeResolver))]
		ICookingPlaceType CookingPlaceType { get; }
		DocumentType DocumentType { get; }
		PaymentAuthorizationType Authorization { get; }
		bool? IsReasonRequired { get; }
		bool? IsAuthRequired { get; }
	}
}
