using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Persisted as a root entity of its own; inherits all mapping behaviour unchanged.
    /// </summary>
    [RootEntity]
    [DataClass("HoistMapping")]
    public class HoistMapping : CardProcessingMapping
    {
        protected HoistMapping() { }
        public HoistMapping(Guid id, LocalizableValue name) : base(id, name) { }
    }
}
