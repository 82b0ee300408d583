/*
 * Read-only, non-empty list of tables kept in ascending Num order and exposed as an ICollection
 * whose mutators throw NotSupportedException. Equality compares the sorted arrays element by
 * element. Single-table lists are the exception: they match only when they hold the same table
 * instance. The hash code agrees with this, using the table's hash for one table and the count
 * otherwise. IntersectWith reports whether two lists share any table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class TablesList : ICollection<ITable>, IEquatable<TablesList>
    {
        private readonly ITable[] tables;

        public TablesList(ITable table)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            // A single table needs no sorting.
            tables = new[] {table};
        }

        public TablesList(IEnumerable<ITable> tables)
        {
            if (tables == null)
                throw new ArgumentNullException("tables");

            // OrderBy is stable, so tables with equal Num keep their input order, and that order
            // affects Equals. Empty input is rejected only after it has been materialized.
            this.tables = tables.OrderBy(table => table.Num).ToArray();
            if (this.tables.Length == 0)
                throw new ArgumentException("Tables cannot be empty.", "tables");
        }

        /// <summary>
        /// Get tables primus inter pares.
        /// </summary>
        public ITable First
        {
            // Cannot fail, because both constructors guarantee at least one table. It is the table
            // with the lowest Num.
            get { return tables[0]; }
        }

        public int Count
        {
            get { return tables.Length; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<ITable> GetEnumerator()
        {
            return tables.AsEnumerable().GetEnumerator();
        }

        void ICollection<ITable>.Add(ITable item)
        {
            throw new NotSupportedException();
        }

        void ICollection<ITable>.Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(ITable item)
        {
            return tables.Contains(item);
        }

        public void CopyTo(ITable[] array, int arrayIndex)
        {
            tables.CopyTo(array, arrayIndex);
        }

        bool ICollection<ITable>.Remove(ITable item)
        {
            throw new NotSupportedException();
        }

        public bool IntersectWith(TablesList other)
        {
            if (other == null)
                throw new ArgumentNullException("other");

            // True when at least one table here is contained in other. The default equality of
            // ITable decides what counts as a match.
            return tables.Any(other.Contains);
        }

        public bool Equals(TablesList other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (tables.Length != other.tables.Length)
                return false;

            // Lists of two or more tables compare element by element in Num order, using each
            // table's Equals.
            if (tables.Length != 1)
                return tables.SequenceEqual(other.tables);

            return ReferenceEquals(tables[0], other.tables[0]);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            return obj is TablesList && Equals((TablesList) obj);
        }

        public override int GetHashCode()
        {
            // Equal lists always have the same length, so using the count keeps the hash
            // consistent with Equals.
            return (tables.Length == 1) ? tables[0].GetHashCode() : tables.Length;
        }

        public static bool operator ==(TablesList left, TablesList right)
        {
            // object.Equals handles null on either side before it calls the override.
            return Equals(left, right);
        }

        public static bool operator !=(TablesList left, TablesList right)
        {
            return !Equals(left, right);
        }
    }
}
