using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Маппинг платежных систем Эдельвейса.
    /// </summary>
    [RootEntity]
    [DataClass("EdelweissMapping")]
    public class EdelweissMapping : CardProcessingMapping
    {
        /// <summary>
        /// Конструктор, вызывается при десериализации.
        /// </summary>
        //NOTE!!! NEVER DELETE!!!
        protected EdelweissMapping() { }

        /// <summary>
        /// Adds no data to CardProcessingMapping; the type marks the mapping, and RootEntity is set
        /// here, not on the base.
        /// </summary>
        public EdelweissMapping(Guid id, LocalizableValue name) : base(id, name) { }
    }
}
