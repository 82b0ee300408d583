/*
 * Maps an optional tax category id and a tax percent to a fiscal register tax item resolved from
 * XML.
 */
using System;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.EntityBuilders.CashRegister;
using Brarovo.Data.Attributes;

namespace Brarovo.CashServer.Services.Data
{
	public interface ITaxCategoryToTaxItemMapping
	{
		Guid? TaxCategoryId { get; }
		decimal TaxPercent { get; }

		[XmlElement(ResolverType = typeof(FiscalRegisterTaxItemResolver))]
		Brarovo.Data.FiscalRegisterTaxItem TaxItem { get; }
	}
}
