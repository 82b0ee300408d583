/*
 * Read-only list of table models, with equality against any read-only list of table models. It is
 * built from a single table, from a non-empty sequence sorted by table number, or from a
 * TablesList mapped through the model factory in its given order. First and Section read the first
 * entry, ToTablesList converts back, and GetNearestReserve finds a due new reserve for these
 * tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Model;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public sealed class TableModelsList : IReadOnlyList<ITableModel>, IReadOnlyCollection<ITableModel>, IEnumerable<ITableModel>, IEnumerable, IEquatable<IReadOnlyList<ITableModel>>
	{
		public TableModelsList(ITableModel table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
			this.tables = new ITableModel[]
			{
				table
			};
		}

		public TableModelsList(IEnumerable<ITableModel> tableModels)
		{
			if (tableModels == null)
			{
				throw new ArgumentNullException("tableModels");
			}
			// Sorting by Number lets the same distinct tables, given in any order, produce equal
			// lists, because multi-table equality compares position by position.
			this.tables = tableModels.OrderBy((ITableModel table) => table.Number).ToArray<ITableModel>();
			if (this.tables.Length == 0)
			{
				throw new ArgumentException("Table models cannot be empty.", "tableModels");
			}
		}

		public TableModelsList(TablesList tables)
		{
			if (tables == null)
			{
				throw new ArgumentNullException("tables");
			}
			// This path keeps the TablesList order and does not sort by number.
			this.tables = (from t in tables
			select ModelFactoryBase.Instance.GetTable(t)).ToArray<ITableModel>();
		}

		public ITableModel First
		{
			get
			{
				return this.tables[0];
			}
		}

		public ISectionModel Section
		{
			get
			{
				return this.tables[0].Section;
			}
		}

		public int Count
		{
			get
			{
				return this.tables.Length;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public ITableModel this[int index]
		{
			get
			{
				return this.tables[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public IEnumerator<ITableModel> GetEnumerator()
		{
			return (from t in this.tables
			select t).GetEnumerator();
		}

		public TablesList ToTablesList()
		{
			if (this.tables.Length == 1)
			{
				return new TablesList(this.tables[0].Table);
			}
			return new TablesList(from t in this.tables
			select t.Table);
		}

		/// <summary>
		/// Takes each table's nearest reserve and keeps those that are new and whose reminder time
		/// has come. It orders them by time and returns the earliest one whose tables equal this
		/// list or include any of these tables, or null if none qualifies.
		/// </summary>
		public IReserveModel GetNearestReserve()
		{
			return (from reserve in from table in this.tables
			select table.NearestReserve into reserve
			where reserve != null && reserve.Status == ReserveStatus.New && reserve.RemindTimeComes
			select reserve
			orderby reserve.DateTime
			select reserve).FirstOrDefault((IReserveModel reserve) => this.Equals(reserve.Tables) || this.tables.Any(new Func<ITableModel, bool>(reserve.Tables.Contains)));
		}

		public bool Equals(IReadOnlyList<ITableModel> other)
		{
			// A single table is matched by Id alone. Longer lists must have the same length and
			// match element by element, in order, using the entity comparer.
			return other != null && (this == other || (this.tables.Length == other.Count && (this.tables.Length == 1 ? this.tables[0].Id == other[0].Id : this.tables.SequenceEqual(other, EntityEqualityComparer<ITableModel>.Default))));
		}

		public override bool Equals(object obj)
		{
			return obj != null && (this == obj || (obj is IReadOnlyList<ITableModel> && this.Equals((IReadOnlyList<ITableModel>)obj)));
		}

		public override int GetHashCode()
		{
			// Lists of two or more tables hash to their count, so lists of the same length share a
			// hash and Equals decides.
			if (this.tables.Length != 1)
			{
				return this.tables.Length;
			}
			return this.tables[0].GetHashCode();
		}

		private readonly ITableModel[] tables;
	}
}
