/*
 * A DepartmentEntity subclass that adds no fields or logic of its own; its three constructors pass
 * their arguments unchanged to the matching DepartmentEntity constructors, so all values and null
 * rules come from the base class.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Составная часть юридического лица.
    /// </summary>
    [DataClass("Manufacture")]
    public class Manufacture : DepartmentEntity
    {
        /// <summary>
        /// Protected parameterless form for derived types; the required settings stay null until
        /// set.
        /// </summary>
        protected Manufacture()
        {                        
        }
        
		/// <summary>
		/// Full form that forwards the point's descriptive data and the five required settings; the
		/// body adds nothing.
		/// </summary>
		public Manufacture(Guid id, 
            string description, 
            string name, 
            CorporatedEntity parent, 
            string shortName, 
            string departmentId, 
            string address, 
            string category1, 
            string category2, 
            string category3, 
            string category4, 
            string category5, 
            DistributionAlgorithmType defaultDistributionAlgorithm, 
            VerificationActAccountsFilter verificationActAccountsFilter, 
            AccountingMethod accountingMethod, 
            BusinessDateSettings businessDateSettings, 
            OperationalDaySettings operationalDaySettings) 
            : base(id, description, name, parent, shortName, departmentId, address, category1, category2, category3, category4, category5, defaultDistributionAlgorithm, verificationActAccountsFilter, accountingMethod, businessDateSettings, operationalDaySettings)
		{            
		}        
        
        /// <summary>
        /// Short form: only id and the five required settings reach the base.
        /// </summary>
        public Manufacture(Guid id, 
            DistributionAlgorithmType defaultDistributionAlgorithm, 
            VerificationActAccountsFilter verificationActAccountsFilter, 
            AccountingMethod accountingMethod, 
            BusinessDateSettings businessDateSettings, 
            OperationalDaySettings operationalDaySettings)
			: base(id, defaultDistributionAlgorithm, verificationActAccountsFilter, accountingMethod, businessDateSettings, operationalDaySettings)
        { 
        }
    }
}
