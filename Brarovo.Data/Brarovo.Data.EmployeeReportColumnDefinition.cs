using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that defines penalties and bonuses.
	/// </summary>
	/// <includeInCommunications />
	[DataClass("EmployeeReportColumnDefinition")]
	public class EmployeeReportColumnDefinition
	{
		/// <summary>
		/// Not set by any constructor, so it stays null unless assigned.
		/// </summary>
		private HashSet<TransactionType> transactionTypes;
		private PenaltyOrBonusType penaltyOrBonusType;
		private string name;
		/// <summary>
		/// The three penalty flags are independent; any combination may be set.
		/// </summary>
		private bool missPenalty;
		private bool earlyLeavingPenalty;
		private bool lateComingPenalty;

		/// <summary>
		/// Types of transactions, affects on such columns, can be null.
		/// </summary>
		public HashSet<TransactionType> TransactionTypes
		{
			get { return transactionTypes; }
			set { transactionTypes = value; }
		}

		/// <summary>
		/// Flag, that show, whether penalty or bonus is calculated during aggregated report.
		/// </summary>
		public PenaltyOrBonusType PenaltyOrBonusType
		{
			get { return penaltyOrBonusType; }
			set { penaltyOrBonusType = value; }
		}

		/// <summary>
		/// Name of penalty or bonus.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Whether missing shift is punished by tis penalty
		/// </summary>
		public bool MissPenalty
		{
			get { return missPenalty; }
			set { missPenalty = value; }
		}

		/// <summary>
		/// Whether early leave is punished by tis penalty
		/// </summary>
		public bool EarlyLeavingPenalty
		{
			get { return earlyLeavingPenalty; }
			set { earlyLeavingPenalty = value; }
		}

		/// <summary>
		/// Whether arrive later is punished by tis penalty
		/// </summary>
		public bool LateComingPenalty
		{
			get { return lateComingPenalty; }
			set { lateComingPenalty = value; }
		}

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="EmployeeReportColumnDefinition"/> instance.
		/// </remarks>
		protected EmployeeReportColumnDefinition()
		{
		}

		/// <summary>
		/// Constructor of the penalty or bonus defnition
		/// </summary>
		/// <param name="missPenalty">Whether missing shift is punished by tis penalty</param>
		/// <param name="earlyLeavingPenalty">Whether early leave is punished by tis penalty</param>
		/// <param name="lateComingPenalty">Whether arrive later is punished by tis penalty</param>
		/// <param name="penaltyOrBonusType">Flag, that show, whether penalty or bonus is calculated during aggregated report.</param>
		/// <param name="name">Name of penalty or bonus.</param>
		public EmployeeReportColumnDefinition(
			PenaltyOrBonusType penaltyOrBonusType,
			string name,
			bool missPenalty,
			bool earlyLeavingPenalty,
			bool lateComingPenalty)
		{
			// transactionTypes is not a parameter and stays null after this constructor.
			this.penaltyOrBonusType = penaltyOrBonusType;
			this.name = name;
			this.missPenalty = missPenalty;
			this.earlyLeavingPenalty = earlyLeavingPenalty;
			this.lateComingPenalty = lateComingPenalty;
		}
	}
}
