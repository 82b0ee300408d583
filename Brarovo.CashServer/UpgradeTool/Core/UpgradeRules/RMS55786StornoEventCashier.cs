/*
 * Fills a missing cashier under stornoEvent from the text of stornoEvent/auth/user. An order is
 * returned untouched when it has no stornoEvent, already has a cashier, or has no auth user.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	internal class RMS55786StornoEventCashier : IEntityUpdateRule, IEntityUpgradeRule, IUpgradeRule
	{
		public string[] SourceTypes { get; } = new string[]
		{
			"Brarovo.CashServer.Data.Orders.CommonOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public int Number
		{
			get
			{
				return 70;
			}
		}

		public string Apply(XElement xml, string sourceType)
		{
			XElement stornoEvent = xml.Element("stornoEvent");
			if (stornoEvent == null)
			{
				return sourceType;
			}
			XElement cashier = stornoEvent.Element("cashier");
			// An existing cashier always wins and is never overwritten.
			if (cashier != null)
			{
				return sourceType;
			}
			XElement auth = stornoEvent.Element("auth");
			XElement authUser;
			if (auth == null)
			{
				authUser = null;
			}
			else
			{
				authUser = auth.Element("user");
			}
			if (authUser == null)
			{
				return sourceType;
			}
			// Value gives all of the user's text content, so a user with child elements is copied
			// as their concatenated text.
			cashier = new XElement("cashier", authUser.Value);
			stornoEvent.Add(cashier);
			return sourceType;
		}
	}
}
