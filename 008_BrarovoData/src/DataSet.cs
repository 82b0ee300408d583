/*
 * Tabular data entity made of four collections: columns, rows, a row-to-integer map and a
 * per-column list of cell values. Each collection is created with the object and can never be
 * replaced, since the fields are readonly and the properties have no setters; callers change the
 * table by mutating the returned collections. Nothing in this class links the four collections, so
 * keeping them in agreement is left to the code that fills them.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("DataSet")]
    public class DataSet : Entity {

        [NotNullField]
        [HasDefaultValue]
        private readonly List<Brarovo.Data.DataSetColumn> columns = new List<Brarovo.Data.DataSetColumn>();
        [NotNullField]
        [HasDefaultValue]
        private readonly List<Brarovo.Data.DataSetRow> rows = new List<Brarovo.Data.DataSetRow>();
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Brarovo.Data.DataSetRow, int> rowToIndex = new Dictionary<Brarovo.Data.DataSetRow, int>();
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Brarovo.Data.DataSetColumn, List<object>> data = new Dictionary<Brarovo.Data.DataSetColumn, List<object>>();

        protected DataSet() {
        }

        public DataSet(System.Guid id) : base(id) {
        }

        public List<Brarovo.Data.DataSetColumn> Columns {
            get {
                return columns;
            }
        }
        public List<Brarovo.Data.DataSetRow> Rows {
            get {
                return rows;
            }
        }
        /// <summary>
        /// Keys are row objects, so lookups rely on the equality that DataSetRow inherits from
        /// Entity.
        /// </summary>
        public Dictionary<Brarovo.Data.DataSetRow, int> RowToIndex {
            get {
                return rowToIndex;
            }
        }
        public Dictionary<Brarovo.Data.DataSetColumn, List<object>> Data {
            get {
                return data;
            }
        }
    }
}
