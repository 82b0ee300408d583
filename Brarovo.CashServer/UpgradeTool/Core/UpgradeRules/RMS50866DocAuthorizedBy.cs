/*
 * Copies a Document entity's "author" value into a new "authorizedBy" element inserted right after
 * it, leaving the source type unchanged.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System;
	using System.Xml.Linq;

	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

	internal sealed class RMS50866DocAuthorizedBy : IEntityUpdateRule
	{
		private const string AuthorFieldName = "author";
		private const string AuthorizedByFieldName = "authorizedBy";

		public int Number => 52;

		public string[] SourceTypes => new[] { "Brarovo.CashServer.Data.Documents.Document" };

		public string Apply(XElement xml, string sourceType)
		{
			// An existing authorizedBy element is left as is, so applying the rule twice changes
			// nothing.
			if (xml.Element(AuthorizedByFieldName) != null)
			{
				return sourceType;
			}

			var authorElement = xml.Element(AuthorFieldName);
			// A document with neither element cannot be converted, and the exception goes to the
			// caller.
			if (authorElement == null)
			{
				throw new ArgumentException("Source xml doesn't contain author element");
			}

			authorElement.AddAfterSelf(new XElement(AuthorizedByFieldName, authorElement.Value));

			return sourceType;
		}
	}
}
