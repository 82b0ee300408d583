/*
 * Abstract base that adds nothing to CachedEntity; its two protected constructors only forward to
 * the base, with or without an id.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SimpleDepartmentableEntity")]
    public abstract class SimpleDepartmentableEntity : CachedEntity
    {
        protected SimpleDepartmentableEntity()
        {
        }

        protected SimpleDepartmentableEntity(Guid id)
            : base(id)
        {
        }
    }
}
