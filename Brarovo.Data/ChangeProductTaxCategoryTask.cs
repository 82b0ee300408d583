/*
 * Holds a scheduled task's data: an old and a new tax category for products, another pair for
 * prepayments, and a replication flag. The planned date and period go to
 * SimpleContinuousScheduledTask, which stores them. The class has no logic of its own.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Common.Scheduler;

namespace Brarovo.Data
{
	[DataClass("ChangeProductTaxCategoryTask")]
	public class ChangeProductTaxCategoryTask : SimpleContinuousScheduledTask
	{
		/// <summary>
		/// Leaves all four tax categories null and ForcedReplication false; being protected, only
		/// subclasses or reflection can call it.
		/// </summary>
		protected ChangeProductTaxCategoryTask()
			: base()
		{
		}
		
		/// <summary>
		/// Stores the values as given without checks, so null categories or an old category equal
		/// to the new one are accepted.
		/// </summary>
		public ChangeProductTaxCategoryTask( Guid id, DateTime plannedDate, ClosePeriodSchedulerPeriods period, TaxCategory productOldTaxCategory, 
			TaxCategory productNewTaxCategory, TaxCategory prepayOldTaxCategory, TaxCategory prepayNewTaxCategory, bool forcedReplication )
			: base ( id, plannedDate, period )
		{
			this.productOldTaxCategory = productOldTaxCategory;
			this.productNewTaxCategory = productNewTaxCategory;
			this.prepayOldTaxCategory = prepayOldTaxCategory;
			this.prepayNewTaxCategory = prepayNewTaxCategory;
			this.forcedReplication = forcedReplication;
		}
		
		
		
		/// <summary>
		/// Leaves the tax categories null and ForcedReplication false; they can be filled in later
		/// through the setters.
		/// </summary>
		public ChangeProductTaxCategoryTask( Guid id, DateTime plannedDate, ClosePeriodSchedulerPeriods period )
			: base ( id, plannedDate, period )
		{
		}
		
		private TaxCategory productOldTaxCategory;
		
		public TaxCategory ProductOldTaxCategory
		{
			get
			{
				return productOldTaxCategory;
			}
			set
			{
				productOldTaxCategory = value;
			}
		}
		
		private TaxCategory productNewTaxCategory;
		
		public TaxCategory ProductNewTaxCategory
		{
			get
			{
				return productNewTaxCategory;
			}
			set
			{
				productNewTaxCategory = value;
			}
		}
		
		private TaxCategory prepayOldTaxCategory;
		
		
		public TaxCategory PrepayOldTaxCategory
		{
			get
			{
				return prepayOldTaxCategory;
			}
			set
			{
				prepayOldTaxCategory = value;
			}
		}
		
		
		private TaxCategory prepayNewTaxCategory;
		
		public TaxCategory PrepayNewTaxCategory
		{
			get
			{
				return prepayNewTaxCategory;
			}
			set
			{
				prepayNewTaxCategory = value;
			}
		}

		/// <summary>
		/// Defaults to false unless the full constructor or the setter supplies a value.
		/// </summary>
		private bool forcedReplication;

		public bool ForcedReplication
		{
			get { return forcedReplication; }
			set { forcedReplication = value; }
		}
	}
}
