/*
 * An entity with no state beyond its id, which DataSet lists in Rows and uses as a key in
 * RowToIndex.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("DataSetRow")]
    public class DataSetRow : Entity {
        /// <exclude/>
        protected DataSetRow() {
        } // constructor

        /// <exclude/>
        public DataSetRow(System.Guid id)
            : base(id) {
        } // constructor

    } // DataSetRow
} // namespace Brarovo.Data
