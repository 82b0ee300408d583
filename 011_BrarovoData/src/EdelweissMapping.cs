/*
 * Root-entity subtype of CardProcessingMapping with no members of its own, stored under its own
 * data class name.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("EdelweissMapping")]
    public class EdelweissMapping : CardProcessingMapping
    {
        protected EdelweissMapping() { }
        public EdelweissMapping(Guid id, LocalizableValue name) : base(id, name) { }
    }
}
