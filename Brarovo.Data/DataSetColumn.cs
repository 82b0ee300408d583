/*
 * An entity describing one column of a DataSet by a name and a ColumnType, both settable and
 * unchecked; DataSet uses column instances as the keys of its Data map.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("DataSetColumn")]
    public class DataSetColumn : Entity {
        /// <summary>
        /// The id-only constructor leaves both name and type unset, so they are filled later
        /// through the properties.
        /// </summary>
        private string name;
        private ColumnType type;

        /// <exclude/>
        protected DataSetColumn() {
        } // constructor

        /// <exclude/>
        public DataSetColumn(System.Guid id, string name, ColumnType type)
            : base(id) {
            this.name = name;
            this.type = type;
        } // constructor

        /// <exclude/>
        public DataSetColumn(System.Guid id)
            : base(id) {
        } // constructor

        #region Properties

        /// <summary>
        /// Nothing in DataSetColumn or DataSet checks that column names are unique.
        /// </summary>
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        } // Name

        public ColumnType Type {
            get {
                return type;
            }
            set {
                type = value;
            }
        } // Type

        #endregion

    } // DataSetColumn
} // namespace Brarovo.Data
