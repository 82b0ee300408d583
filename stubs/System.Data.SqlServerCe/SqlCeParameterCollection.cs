// Stand-in for System.Data.SqlServerCe.SqlCeParameterCollection: the parameters of a SqlCeCommand.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeParameterCollection : DbParameterCollection
    {
        private readonly List<SqlCeParameter> items = new List<SqlCeParameter>();

        public override int Count => items.Count;

        public override object SyncRoot => ((ICollection)items).SyncRoot;

        public new SqlCeParameter this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public new SqlCeParameter this[string parameterName]
        {
            get => (SqlCeParameter)GetParameter(parameterName);
            set => SetParameter(parameterName, value);
        }

        public SqlCeParameter Add(string parameterName, object value)
        {
            var parameter = new SqlCeParameter(parameterName, value);
            items.Add(parameter);
            return parameter;
        }

        /// <summary>Adds a parameter of this name and value, its type taken from the value.</summary>
        public SqlCeParameter AddWithValue(string parameterName, object value) => Add(parameterName, value);

        public override int Add(object value)
        {
            items.Add((SqlCeParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var value in values)
                Add(value);
        }

        public override void Clear() => items.Clear();

        public override bool Contains(object value) => items.Contains(value as SqlCeParameter);

        public override bool Contains(string value) => IndexOf(value) >= 0;

        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);

        public override IEnumerator GetEnumerator() => items.GetEnumerator();

        public override int IndexOf(object value) => items.IndexOf(value as SqlCeParameter);

        /// <summary>The index of the parameter of this name, with or without its @ prefix; -1 when none.</summary>
        public override int IndexOf(string parameterName) =>
            items.FindIndex(p => string.Equals(Bare(p.ParameterName), Bare(parameterName), StringComparison.OrdinalIgnoreCase));

        public override void Insert(int index, object value) => items.Insert(index, (SqlCeParameter)value);

        public override void Remove(object value) => items.Remove(value as SqlCeParameter);

        public override void RemoveAt(int index) => items.RemoveAt(index);

        public override void RemoveAt(string parameterName) => items.RemoveAt(CheckedIndexOf(parameterName));

        internal IEnumerable<SqlCeParameter> Items => items.AsEnumerable();

        protected override DbParameter GetParameter(int index) => items[index];

        protected override DbParameter GetParameter(string parameterName) => items[CheckedIndexOf(parameterName)];

        protected override void SetParameter(int index, DbParameter value) => items[index] = (SqlCeParameter)value;

        protected override void SetParameter(string parameterName, DbParameter value) => items[CheckedIndexOf(parameterName)] = (SqlCeParameter)value;

        private int CheckedIndexOf(string parameterName)
        {
            var index = IndexOf(parameterName);
            return index >= 0 ? index : throw new IndexOutOfRangeException("No parameter " + parameterName + ".");
        }

        private static string Bare(string name) => string.IsNullOrEmpty(name) || name[0] != '@' ? name ?? string.Empty : name.Substring(1);
    }
}
