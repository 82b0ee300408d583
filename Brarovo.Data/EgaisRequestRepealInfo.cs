/*
 * Groups the reference values of a repeal request: a source id, the request number and date, and a
 * WbRegId value. Every field may be null and is stored as given, with no checks in the constructor
 * or setters.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisRequestRepealInfo")]
	public class EgaisRequestRepealInfo
	{
		private string sourceRarId;
		private string requestNumber;
		private DateTime? requestDate;
		private string wbRegId;

		/// <summary>
		/// Leaves all four fields null.
		/// </summary>
		protected EgaisRequestRepealInfo()
		{
		}

		public EgaisRequestRepealInfo(
			[CanBeNull] String sourceRarId,
			[CanBeNull] String requestNumber,
			[CanBeNull] DateTime? requestDate,
			[CanBeNull] String wbRegId
		)
		{
			this.sourceRarId = sourceRarId;
			this.requestNumber = requestNumber;
			this.requestDate = requestDate;
			this.wbRegId = wbRegId;
		}

		public string SourceRarId
		{
			get => sourceRarId;
			set => sourceRarId = value;
		}

		public string RequestNumber
		{
			get => requestNumber;
			set => requestNumber = value;
		}

		public DateTime? RequestDate
		{
			get => requestDate;
			set => requestDate = value;
		}

		public string WbRegId
		{
			get => wbRegId;
			set => wbRegId = value;
		}
	}
}
