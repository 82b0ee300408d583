using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Маппинг платежных систем Эпитома.
    /// </summary>
    [RootEntity]
    [DataClass("EpitomeMapping")]
    public class EpitomeMapping : CardProcessingMapping
    {
        /// <summary>
        /// Конструктор, вызывается при десериализации.
        	/// </summary>
        //NOTE!!! NEVER DELETE!!!
        protected EpitomeMapping() { }

        /// <summary>
        /// Adds no data to CardProcessingMapping; the type marks the mapping, and RootEntity is set
        /// here.
        /// </summary>
        public EpitomeMapping(Guid id, LocalizableValue name) : base(id, name) { }
    }
}
