/*
 * Keeps report setups in a two-level map, first by StoreReportManagerSetupType and then by a
 * string key. Within each type, one key holds at most one StoreReportManagerSetup.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StoreReportManagerSetupList"), RootEntity]
    public class StoreReportManagerSetupList : PersistedEntity
    {
        #region Constructors
        
        protected StoreReportManagerSetupList()
        {
        }
        public StoreReportManagerSetupList(Guid id) : base(id)
        {
        }

        #endregion

        /// <summary>
        /// Readonly and created up front, so List is never null. For a new type, the caller must
        /// create the inner dictionary and add it before storing any setups under that type.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<StoreReportManagerSetupType, Dictionary<String, StoreReportManagerSetup>> list = 
            new Dictionary<StoreReportManagerSetupType, Dictionary<String, StoreReportManagerSetup>>();
        public Dictionary<StoreReportManagerSetupType, Dictionary<String, StoreReportManagerSetup>> List
        {
            get { return list; }
        }
    }
}
