/*
 * Saves and removes Reserve rows together with the ReservesTables link rows that tie each reserve
 * to its tables. InsertOrReplace runs the shared Update command for every reserve and
 * batch-inserts the ones whose update did not touch exactly one row. It then clears the old links
 * of the updated reserves and inserts links for all reserves. Delete removes the link rows first
 * and then the reserves. Every database step goes through the caller's CashServerDbManager, and
 * any failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLToolkit.Data.Linq;
using log4net;
using Brarovo.CashServer.Data.Entities.Reserves;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Guid = System.Guid;

// ReSharper disable CheckNamespace

namespace Brarovo.CashServer.BLToolkit.DataAccessors.FrontEntities
{
    internal sealed class ReservesDataAccessor
    {
        /// <summary>
        /// Shared by all instances and used only in the catch blocks, which log the failure and
        /// then rethrow the original exception.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<ReservesDataAccessor>();

        internal void InsertOrReplace(IEnumerable<Reserve> entities, CashServerDbManager db)
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }

            // The input is copied to a list once, so a lazy sequence is enumerated a single time.
            // An empty input returns without any database call.
            List<Reserve> list = entities.ToList<Reserve>();
            if (list.Count == 0)
            {
                return;
            }

            try
            {
                var updatedEntities = new List<Reserve>();
                var insertedEntities = new List<Reserve>();

                // The Update command is set up once, using the first reserve. Each loop pass then
                // only assigns that reserve's parameter values and executes the command.
                db.SetCommand(list[0], "Update");
                for (var i = 0; i < list.Count; i++)
                {
                    db.AssignParameterValues(list[i]);
                    // Only an affected-row count of exactly 1 counts as an update. A count of 0,
                    // meaning no stored row matched, or a count above 1 sends the reserve to the
                    // insert batch instead.
                    if (db.ExecuteNonQuery() == 1)
                    {
                        updatedEntities.Add(list[i]);
                    }
                    else
                    {
                        insertedEntities.Add(list[i]);
                    }
                }
                // The guard skips the batch insert when every reserve was updated. For example,
                // with 3 reserves where 2 updates return 1, only the third is inserted here.
                if (insertedEntities.Count > 0)
                {
                    db.InsertBatch(insertedEntities);
                }

                // Old link rows are removed only for the updated reserves, because newly inserted
                // reserves have none yet. Links are then re-inserted for the whole list, so each
                // reserve ends with exactly the tables in its ReservedTables.
                DeleteForMasterEntities(updatedEntities, db);
                InsertForMasterEntities(list, db);
            }
            catch
            {
                Log.ErrorFormat("Can't insert or replace database entities '{0}'", typeof(Reserve));
                throw;
            }
        }

        /// <summary>
        /// Unlike InsertOrReplace, which quietly returns on empty input, this method throws
        /// ArgumentException when it is given no reserves.
        /// </summary>
        internal void Delete(IEnumerable<Reserve> entities, CashServerDbManager db)
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }

            List<Reserve> list = entities.ToList<Reserve>();
            if (list.Count == 0)
            {
                throw new ArgumentException("entities cannot be empty", "entities");
            }

            try
            {
                // Link rows are deleted before their reserves, so no ReservesTables row is left
                // referring to a reserve that has just been removed.
                DeleteForMasterEntities(list, db);

                db.SetCommand(list[0], "Delete");
                for (var i = 0; i < list.Count; i++)
                {
                    db.AssignParameterValues(list[i]);
                    db.ExecuteNonQuery();
                }
            }
            catch
            {
                Log.ErrorFormat("Can't delete database entities '{0}'", typeof(Reserve));
                throw;
            }
        }

        /// <summary>
        /// Flattens the reserves into one link item per reserve–table pair. For example, a reserve
        /// R with tables T1 and T2 yields (R, T1) and (R, T2). The result is lazy and is evaluated
        /// when the caller enumerates it.
        /// </summary>
        private static IEnumerable<ReservesTablesTableItem> ConvertMasterEntitiesToRelatedEntities(
            IEnumerable<Reserve> entities)
        {
            return entities.SelectMany(reserve => reserve.ReservedTables,
                (reserve,
                    table) =>
                    new ReservesTablesTableItem
                    {
                        ReserveId = reserve.Id,
                        TableId = table.Id
                    });
        }

        /// <summary>
        /// Takes a List&lt;Reserve&gt; through IReadOnlyCollection so it can check Count without
        /// enumerating. It returns early when there are no reserves, or when none of them has any
        /// reserved tables, so InsertBatch never receives an empty list.
        /// </summary>
        private void InsertForMasterEntities(IReadOnlyCollection<Reserve> entities, CashServerDbManager db)
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }

            if (entities.Count == 0) return;
            
            var reservesTables = ConvertMasterEntitiesToRelatedEntities(entities).ToList();
            if (reservesTables.Count == 0)
            {
                return;
            }

            db.InsertBatch(reservesTables);
        }

        private void DeleteForMasterEntities(IReadOnlyCollection<Reserve> entities, CashServerDbManager db)
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }

            if (entities.Count == 0) return;
            
            // A separate delete runs for each reserve, removing all of its ReservesTables rows by
            // ReserveId. N reserves therefore mean N statements.
            foreach (var entity in entities)
                db.GetTable<ReservesTablesTableItem>().Delete(item => item.ReserveId == entity.Id);
        }
    }
}
