/*
 * Column entity of a DataSet, holding a name and a ColumnType; both are mutable and unchecked.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("DataSetColumn")]
    public class DataSetColumn : Entity {

        private string name;
        private Brarovo.Data.ColumnType type;

        protected DataSetColumn() {
        }

        public DataSetColumn(System.Guid id, string name, Brarovo.Data.ColumnType type) : base(id) {
            this.name = name;
            this.type = type;
        }

        /// <summary>
        /// Creates a column with only its identity; name and type stay at their defaults until set.
        /// </summary>
        public DataSetColumn(System.Guid id) : base(id) {
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        public Brarovo.Data.ColumnType Type {
            get {
                return type;
            }
            set {
                type = value;
            }
        }
    }
}
