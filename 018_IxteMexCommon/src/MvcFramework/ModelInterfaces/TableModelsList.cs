/*
 * Holds a fixed, read-only set of table models, compares it with other table lists and finds the
 * reserve due for reminding among its tables. The array is filled once by one of three
 * constructors and never changed afterwards, so First and Section both read the element at index
 * 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;
using IxteMex.Model;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
  public sealed class TableModelsList : IReadOnlyList<ITableModel>, IEquatable<IReadOnlyList<ITableModel>>
  {
    private readonly ITableModel[] tables;

    public TableModelsList(ITableModel table)
    {
      if (table == null)
      {
        throw new ArgumentNullException("table");
      }

      tables = new[] { table };
    }

    public TableModelsList(IEnumerable<ITableModel> tableModels)
    {
      if (tableModels == null)
      {
        throw new ArgumentNullException("tableModels");
      }

      // Sorting by Number gives the ascending order that the enumerator and the sequence
      // comparison in Equals then see; an empty input is rejected after sorting.
      tables = tableModels.OrderBy(table => table.Number).ToArray();

      if (tables.Length == 0)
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

      // Each table is wrapped through ModelFactoryBase.Instance.GetTable and kept in the order of
      // the given TablesList, without sorting.
      this.tables = tables.Select(ModelFactoryBase.Instance.GetTable).ToArray();
    }
    
    /// <summary>
    /// Gets first table.
    /// </summary>
    public ITableModel First
    {
      get { return tables[0]; }
    }
    
    /// <summary>
    /// Returns owner section of tables.
    /// </summary>
    /// <remarks>If tables located in two or more sections will be returned first section.</remarks>
    public ISectionModel Section
    {
      get { return tables[0].Section; }
    }

    /// <summary>
    /// Gets number of tables in list.
    /// </summary>
    public int Count
    {
      get { return tables.Length; }
    }

    /// <summary>
    /// Gets always <c>true</c>, because set of tables is immutable.
    /// </summary>
    public bool IsReadOnly
    {
      get { return true; }
    }

    /// <summary>
    /// Gets a element by index.
    /// </summary>
    /// <param name="index">Index of element. Based on zero.</param>
    public ITableModel this[int index]
    {
      get { return tables[index]; }
      // The setter exists only to satisfy the indexer syntax and always throws, so the list stays
      // immutable.
      set { throw new NotSupportedException(); }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Returns enumerator that returns tables ordered by table number.
    /// </summary>
    public IEnumerator<ITableModel> GetEnumerator()
    {
      return tables.AsEnumerable().GetEnumerator();
    }

    public TablesList ToTablesList()
    {
      // A single table goes through the one-table TablesList constructor; any other count goes
      // through the sequence constructor.
      return tables.Length == 1 ? new TablesList(tables[0].Table) : new TablesList(tables.Select(t => t.Table));
    }

    public IReserveModel GetNearestReserve()
    {
      // Collects each table's nearest reserve and keeps those that are non-null, still New and
      // whose remind time has come. It orders them by DateTime and returns the earliest one whose
      // table set equals this list or contains any of its tables, or null when none matches.
      return tables.Select(table => table.NearestReserve).Where(reserve => reserve != null && reserve.Status == Reserves.ReserveStatus.New && reserve.RemindTimeComes).OrderBy(reserve => reserve.DateTime).FirstOrDefault(reserve => Equals(reserve.Tables) || tables.Any(reserve.Tables.Contains));
    }

    public bool Equals(IReadOnlyList<ITableModel> other)
    {
      if (other == null)
      {
        return false;
      }

      if (ReferenceEquals(this, other))
      {
        return true;
      }

      if (tables.Length != other.Count)
      {
        return false;
      }

      // Multi-table lists must match element by element in the same order under
      // EntityEqualityComparer; a single table is compared by Id only.
      return tables.Length != 1 ? tables.SequenceEqual(other, EntityEqualityComparer<ITableModel>.Default) : tables[0].Id == other[0].Id;
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      var other = obj as IReadOnlyList<ITableModel>;
      return other != null && Equals(other);
    }

    public override int GetHashCode()
    {
      // Lists with any count other than one hash to their length, e.g. every three-table list
      // hashes to 3.
      return tables.Length != 1 ? tables.Length : tables[0].GetHashCode();
    }
  }
}
