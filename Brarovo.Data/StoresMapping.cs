using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// Маппинг, описывающий правило отправки документов на другие склады
    /// </summary>
    [RootEntityAttribute]
    [DataClassAttribute("StoresMapping")]
    public class StoresMapping : PersistedEntity
    {
        /// <summary>
        /// Словарь, соотносящий склад отправки с другим складом
        /// </summary>
        private Dictionary<Store, Store> mapping;

        protected StoresMapping() : base()
        {
        }

        /// <summary>
        /// No constructor creates the dictionary, so Mapping is null until it is assigned.
        /// </summary>
        public StoresMapping(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Словарь, соотносящий склад отправки с другим складом
        /// </summary>
        public Dictionary<Store, Store> Mapping
        {
            get
            {
                return mapping;
            }
            // The dictionary is stored by reference. Lookups depend on how Store defines equality
            // and hash code.
            set
            {
                mapping = value;
            }
        }
    }
}
