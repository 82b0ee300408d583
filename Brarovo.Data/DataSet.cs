/*
 * Models a table as an entity made of four collections: an ordered list of column entities, an
 * ordered list of row entities, a map from each row to an integer position, and a list of objects
 * for each column. All four are created empty and exposed by reference with no setters. The class
 * does not keep them in step with one another, so code that adds or removes a row or column has to
 * update the related collections itself.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("DataSet")]
    public class DataSet : Entity {
        /// <summary>
        /// Readonly with no setter: the list instance never changes, but its contents are edited
        /// through the Columns getter.
        /// </summary>
        [NotNullFieldAttribute]
        [HasDefaultValueAttribute]
        private readonly List<DataSetColumn> columns = new List<DataSetColumn>();

        [NotNullFieldAttribute]
        [HasDefaultValueAttribute]
        private readonly List<DataSetRow> rows = new List<DataSetRow>();

        [NotNullFieldAttribute]
        [HasDefaultValueAttribute]
        private readonly Dictionary<DataSetRow, int> rowToIndex = new Dictionary<DataSetRow, int>();

        /// <summary>
        /// Each column maps to its own list; nothing here requires those lists to match Rows in
        /// length or order.
        /// </summary>
        [NotNullFieldAttribute]
        [HasDefaultValueAttribute]
        private readonly Dictionary<DataSetColumn, List<object>> data = new Dictionary<DataSetColumn, List<object>>();

        /// <exclude/>
        protected DataSet() {
        } // constructor

        /// <exclude/>
        public DataSet(System.Guid id)
            : base(id) {
        } // constructor

        #region Properties

        public List<DataSetColumn> Columns {
            get {
                return columns;
            }
        } // Columns

        public List<DataSetRow> Rows {
            get {
                return rows;
            }
        } // Rows

        public Dictionary<DataSetRow, int> RowToIndex {
            get {
                return rowToIndex;
            }
        } // RowToIndex

        public Dictionary<DataSetColumn, List<object>> Data {
            get {
                return data;
            }
        } // Data

        #endregion

    } // DataSet
} // namespace Brarovo.Data
