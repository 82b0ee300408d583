/*
 * Row entity with no fields of its own; it carries only the identity passed to Entity.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("DataSetRow")]
    public class DataSetRow : Entity {

        protected DataSetRow() {
        }

        public DataSetRow(System.Guid id) : base(id) {
        }

    }
}
