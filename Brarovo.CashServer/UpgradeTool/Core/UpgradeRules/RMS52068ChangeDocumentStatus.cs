/*
 * Replaces a Document's "status" element with a boolean "isSentToServer" element that is "true"
 * only when the old status was "CLOSED".
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Xml.Linq;

	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

	internal sealed class RMS52068ChangeDocumentStatus : IEntityUpdateRule
	{
		private const string DocumentOldStatusFieldName = "status";
		private const string DocumentNewStatusFieldName = "isSentToServer";

		private static readonly string[] SourceTypeNames = { "Brarovo.CashServer.Data.Documents.Document" };

		public string[] SourceTypes => SourceTypeNames;

		public int Number => 53;

		public string Apply(XElement xml, string sourceType)
		{
			var field = xml.Element(DocumentOldStatusFieldName);
			// Documents that were already converted have no status element and come back
			// unchanged.
			if (field == null)
			{
				return sourceType;
			}

			field.Name = DocumentNewStatusFieldName;
			// The comparison is case-sensitive, so "closed" gives "false"; ToLower turns "True"
			// into "true".
			field.Value = (field.Value == "CLOSED").ToString().ToLower();

			return sourceType;
		}
	}
}
