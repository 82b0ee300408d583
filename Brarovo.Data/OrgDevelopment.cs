/*
 * Adds no state of its own to CorporatedEntity; both public constructors pass their arguments
 * straight to the matching base constructors.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("OrgDevelopment")]
    public class OrgDevelopment : CorporatedEntity
    {
        protected OrgDevelopment() { }

        public OrgDevelopment(Guid id, string description, string name, CorporatedEntity parent)
            : base(id, description, name, parent) { }

        public OrgDevelopment(Guid id)
            : base(id) { }
    }
}
