/*
 * Carries one row of a mark reconciliation history: the document it came from, its type and date,
 * a volume change and a mark count. Every value is set through the constructor or plain
 * properties, with no checks.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisReconciliationMarkHistoryItem")]
	public class EgaisReconciliationMarkHistoryItem
	{
		private string documentNumber;
		private EgaisDocumentTypes egaisDocumentType;
		private DateTime? date;
		/// <summary>
		/// Nullable, so a row can carry no volume change at all, which is distinct from a change of
		/// zero.
		/// </summary>
		private Int32? deltaVolume;

		/// <summary>
		/// Starts at zero when the protected constructor is used.
		/// </summary>
		private Int32 markCount = default(Int32);

		protected EgaisReconciliationMarkHistoryItem()
		{
		}

		public EgaisReconciliationMarkHistoryItem(
			[CanBeNull] String documentNumber,
			[NotNull] EgaisDocumentTypes egaisDocumentType,
			[CanBeNull] DateTime? date,
			[CanBeNull] Int32? deltaVolume,
			Int32 markCount
		)
		{
			this.documentNumber = documentNumber;
			// The parameter is annotated NotNull, but neither this assignment nor the property
			// setter rejects null.
			this.egaisDocumentType = egaisDocumentType;
			this.date = date;
			this.deltaVolume = deltaVolume;
			this.markCount = markCount;
		}

		public string DocumentNumber
		{
			get => documentNumber;
			set => documentNumber = value;
		}

		public EgaisDocumentTypes EgaisDocumentType
		{
			get => egaisDocumentType;
			set => egaisDocumentType = value;
		}

		public DateTime? Date
		{
			get => date;
			set => date = value;
		}

		public Int32? DeltaVolume
		{
			get => deltaVolume;
			set => deltaVolume = value;
		}

		public Int32 MarkCount
		{
			get => markCount;
			set => markCount = value;
		}
	}
}
