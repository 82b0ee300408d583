/*
 * Root entity holding the switch for distributing cost corrections, on by default, and the
 * CostCorrectionCron string, which this class keeps from being set to null.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Настройки распределения корректировок себестоимости.
    /// </summary>
    [DataClass("CostCorrectionSettings"), RootEntity]
    public class CostCorrectionSettings : PersistedEntity
    {
        [HasDefaultValue]
        private bool distributeCostCorrections = true;
        /// <summary>
        /// Starts as an empty string rather than null, matching the NotNull contract that the
        /// setter enforces.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string costCorrectionCron = "";

        protected CostCorrectionSettings()
        {
        }

        public CostCorrectionSettings(Guid id) : base(id)
        {
        }

        public bool DistributeCostCorrections
        {
            get { return distributeCostCorrections; }
            set { distributeCostCorrections = value; }
        }

        [NotNull]
        public string CostCorrectionCron
        {
            get { return costCorrectionCron; }
            set
            {
                // Rejecting null here, with ParamName "value", keeps the field non-null for anyone
                // who reads it through the getter; the old value stays in place.
                if(value == null)
                {
                    throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");    
                }
                costCorrectionCron = value;
            }
        }
    }
}
