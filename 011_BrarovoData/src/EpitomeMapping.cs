/*
 * Root-entity subtype of CardProcessingMapping that adds no members and is stored under its own
 * data class name.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// class for storing cardprocessing mappings
	/// </summary>
    [RootEntity]
    [DataClass("EpitomeMapping")]
    public class EpitomeMapping : CardProcessingMapping
    {
        protected EpitomeMapping() { }
        public EpitomeMapping(Guid id, LocalizableValue name) : base(id, name) { }
    }
}
