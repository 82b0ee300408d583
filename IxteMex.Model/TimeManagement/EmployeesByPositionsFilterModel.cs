/*
 * Keeps a set of employee positions whose employees are hidden: Check rejects an employee whose
 * position matches an entry by Id and passes all others, so adding a position narrows the list.
 * Single add and remove edit the set directly and notify at once, while the bulk methods set
 * IsNotInFilter on each position inside a batch, during which those single calls stay silent.
 * Adding many and removing all then raise one notification, updating the collection raises none,
 * and batches cannot nest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using Brarovo.Framework.Data;

namespace IxteMex.Model.TimeManagement
{
    /// <summary>
    /// Модель фильтра по должности сотрудника
    /// </summary>
    /// <remarks>
    /// Поскольку фильтр по должности сотрудника инвертированный
    /// где если добавить ее в фильтр (return false для IEmployeeModel by IEmployeePositionModel)
    /// то по ней не будут отфильтроны сотрудники
    /// </remarks>
    internal sealed class EmployeesByPositionsFilterModel : FilterModelBase<IEmployeeModel>,
        IEmployeesByPositionsFilterModel
    {
        #region Методы IEmployeesByPositionsFilterModel

        public void AddEmployeePositionToFilter([NotNull] IEmployeePositionModel employeePosition)
        {
            if (employeePosition == null)
            {
                throw new ArgumentNullException(nameof(employeePosition));
            }

            // A position already in the set by Id is ignored and raises nothing; removal likewise
            // ignores a position that is not in the set.
            if (!positionsToFilter.Contains(employeePosition))
            {
                positionsToFilter.Add(employeePosition);

                // Inside a batch the bulk caller notifies once at the end instead.
                if (!batchUpdate.InUpdate)
                {
                    OnCriterionChanged();
                }
            }
        }

        public void RemoveEmployeePositionFromFilter([NotNull] IEmployeePositionModel employeePosition)
        {
            if (employeePosition == null)
            {
                throw new ArgumentNullException(nameof(employeePosition));
            }

            if (positionsToFilter.Contains(employeePosition))
            {
                positionsToFilter.Remove(employeePosition);

                if (!batchUpdate.InUpdate)
                {
                    OnCriterionChanged();
                }
            }
        }

        public void AddEmployeePositionsToFilter(IEnumerable<IEmployeePositionModel> employeePositions)
        {
            // Positions are changed through IsNotInFilter, not through the set; the batch silences
            // per-position notifications from this class.
            using (batchUpdate.Begin())
            {
                foreach (var employeePosition in employeePositions)
                {
                    employeePosition.IsNotInFilter = false;
                }
            }
            // Raised unconditionally, even for an empty sequence.
            OnCriterionChanged();
        }

        public void RemoveAllEmployeePositionFromFilter()
        {
            using (batchUpdate.Begin())
            {
                // ToArray snapshots the set, since enumerating the live HashSet throws if it
                // changes during the loop.
                foreach (var employeePosition in positionsToFilter.ToArray())
                {
                    employeePosition.IsNotInFilter = true;
                }
            }

            OnCriterionChanged();
        }

        public void UpdateEmployeePositionCollection([NotNull] IEnumerable<IEmployeePositionModel> existingEmployeePositions)
        {
            if (existingEmployeePositions == null)
            {
                throw new ArgumentNullException(nameof(existingEmployeePositions));
            }
            
            // E.g. set Ids {A, B} and existing {B, C} keep only B, the instance from
            // existingEmployeePositions; the query is materialized before Clear because it reads
            // the set.
            var positionsToKeep = existingEmployeePositions.Where(ep => positionsToFilter.Contains(ep)).ToArray();

            positionsToFilter.Clear();

            // Unlike the other bulk methods, no CriterionChanged follows this batch.
            using (batchUpdate.Begin())
            {
                foreach (var keepedPosition in positionsToKeep)
                {
                    keepedPosition.IsNotInFilter = false;
                }
            }
        }

        #endregion

        /// <inheritdoc />
        /// <remarks>
        /// Фильтр по должности сотрудника инвертированный
        /// где если добавить ее в фильтр (return false for IEmployeeModel by IEmployeePositionModel)
        /// то по ней не будут отфильтроны сотрудники
        /// </remarks>
        public override bool Check([NotNull] IEmployeeModel employee)
        {
            if (employee == null)
            {
                throw new ArgumentNullException(nameof(employee));
            }

            // True keeps the employee: with position Id A in the set, an employee whose position
            // has Id A gets false and one with Id B gets true.
            return !positionsToFilter.Contains(employee.EmployeePosition);
        }

        /// <summary>
        /// Compared by Id via the comparer below, so separate instances of one position count as
        /// one entry.
        /// </summary>
        private readonly HashSet<IEmployeePositionModel> positionsToFilter =
            new HashSet<IEmployeePositionModel>(new EmployeePositionEqualityComparer());

        private readonly ButchUpdate batchUpdate = new ButchUpdate();

        private sealed class EmployeePositionEqualityComparer : IEqualityComparer<IEmployeePositionModel>
        {
            public bool Equals(IEmployeePositionModel x, IEmployeePositionModel y)
            {
                if (x == null)
                {
                    return y == null;
                }

                if (y == null)
                {
                    return false;
                }

                return x.Id == y.Id;
            }

            public int GetHashCode(IEmployeePositionModel obj)
            {
                return obj.Id.GetHashCode();
            }
        }

        /// <summary>
        /// Non-reentrant flag: Begin sets InUpdate and returns itself, so the using block's Dispose
        /// clears it; Begin inside an open batch, or Dispose outside one, throws
        /// InvalidOperationException.
        /// </summary>
        private sealed class ButchUpdate : IDisposable
        {
            public bool InUpdate { get; private set; }

            public void Dispose()
            {
                if (!InUpdate)
                {
                    throw new InvalidOperationException();
                }

                InUpdate = false;
            }

            public IDisposable Begin()
            {
                if (InUpdate)
                {
                    throw new InvalidOperationException();
                }

                InUpdate = true;

                return this;
            }
        }
    }
}
