/*
 * Marks a CashRegisterDriverParameters entity for deletion when it still has a
 * printDatailedChequeWithPrepay element. Entities without that element are kept.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	internal sealed class RMS55747DeleteCashRegisterDriverParameters : IEntityDeleteRule, IEntityUpgradeRule, IUpgradeRule
	{
		public string[] SourceTypes
		{
			get
			{
				// A new array is built on every read, unlike the rules that store it once.
				return new string[]
				{
					"Brarovo.CashServer.Services.Data.CashRegisterDriverParameters"
				};
			}
		}

		public int Number
		{
			get
			{
				return 71;
			}
		}

		public bool ShouldDelete(XElement xml, string sourceType)
		{
			return xml.Element("printDatailedChequeWithPrepay") != null;
		}
	}
}
