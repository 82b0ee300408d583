/*
 * Stores reservations together with their reservation-to-table link rows, and removes both.
 * InsertOrReplace first tries to update each reservation and bulk-inserts the ones no row was
 * updated for. It then rebuilds the link rows, deleting the existing ones for updated reservations
 * and bulk-inserting a fresh set for every reservation passed in. Delete removes the link rows
 * before the reservations themselves. Failures in either public method are logged with the entity
 * type and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LinqToDB;

using log4net;

using Brarovo.CashServer.Data.Entities.Reserves;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.FrontEntities {
    /// <summary>
    /// Data accessor for <see cref="Reserve"/> and <see cref="ReservesTablesTableItem"/>.
    /// </summary>
    internal sealed class ReservesDataAccessor {
        /// <exception cref="ArgumentNullException"><paramref name="entities"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="db"/> is <see langword="null"/>.</exception>
        internal void InsertOrReplace(IEnumerable<Reserve> entities, CashServerDbManager db) {
            if(entities == null) {
                throw new ArgumentNullException(nameof(entities));
            }
            if(db == null) {
                throw new ArgumentNullException(nameof(db));
            }

            // Materialized once, so the source sequence is enumerated a single time and the same
            // list feeds the update loop and the link rebuild.
            var actualEntities = entities.ToList();
            //nothing to insert
            if(actualEntities.Count == 0) {
                return;
            }
            try {
                var entitiesToUpdate = new List<Reserve>();
                var entitiesToInsert = new List<Reserve>();
                foreach(var entity in actualEntities) {
                    // An update touching exactly one row means the reservation already exists; any
                    // other count sends it to the bulk insert. For example, with three
                    // reservations where two updates return 1 and one returns 0, one row is
                    // bulk-inserted, link rows of the two existing ones are deleted, and link rows
                    // for all three are inserted.
                    if(db.Update(entity) == 1) {
                        entitiesToUpdate.Add(entity);
                    } else {
                        entitiesToInsert.Add(entity);
                    }
                }
                if(entitiesToInsert.Count > 0) {
                    db.BulkCopyWa(entitiesToInsert);
                }
                // This must run before the insert below, otherwise the stale links of existing
                // reservations would sit beside the new ones.
                DeleteForMasterEntities(entitiesToUpdate, db);
                InsertForMasterEntities(actualEntities, db);
            } catch {
                Log.ErrorFormat("Can't insert or replace database entities '{0}'", typeof(Reserve));
                throw;
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="entities"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="db"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="entities"/> is empty.</exception>
        internal void Delete(IEnumerable<Reserve> entities, CashServerDbManager db) {
            if(entities == null) {
                throw new ArgumentNullException(nameof(entities));
            }
            if(db == null) {
                throw new ArgumentNullException(nameof(db));
            }

            var actualEntities = entities.ToList();
            if(actualEntities.Count == 0) {
                // Unlike InsertOrReplace, which returns quietly on empty input, deleting nothing
                // is treated as a caller error.
                throw new ArgumentException($"{nameof(entities)} cannot be empty", nameof(entities));
            }
            try {
                // Link rows go first, so no link still points at a reservation after that
                // reservation is deleted.
                DeleteForMasterEntities(actualEntities, db);
                foreach(var entity in actualEntities) {
                    db.Delete(entity);
                }
            } catch {
                Log.ErrorFormat("Can't delete database entities '{0}'", typeof(Reserve));
                throw;
            }
        }

        private static IEnumerable<ReservesTablesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Reserve> entities) {
            // Flattens each reservation's tables into one link item per pair. A reservation with
            // Id 5 and tables 1 and 2 yields (5, 1) and (5, 2), and a reservation with no tables
            // yields nothing.
            return entities.SelectMany(
                reserve => reserve.ReservedTables,
                (reserve, table) => new ReservesTablesTableItem {
                    ReserveId = reserve.Id,
                    TableId = table.Id
                });
        }

        /// <exception cref="ArgumentNullException"><paramref name="entities"/> is <see langword="null"/>.</exception>
        private void InsertForMasterEntities(IReadOnlyCollection<Reserve> entities, CashServerDbManager db) {
            if(entities == null) {
                throw new ArgumentNullException(nameof(entities));
            }

            //nothing to insert
            if(entities.Count == 0) {
                return;
            }
            var actualEntities = ConvertMasterEntitiesToRelatedEntities(entities).ToList();
            //nothing to insert
            if(actualEntities.Count == 0) {
                // Reservations may all lack tables, so the flattened list can be empty even when
                // the input was not.
                return;
            }
            db.BulkCopyWa(actualEntities);
        }

        /// <exception cref="ArgumentNullException"><paramref name="entities"/> is <see langword="null"/>.</exception>
        private void DeleteForMasterEntities(IReadOnlyCollection<Reserve> entities, CashServerDbManager db) {
            if(entities == null) {
                throw new ArgumentNullException(nameof(entities));
            }

            //nothing to delete
            if(entities.Count == 0) {
                return;
            }
            // Issues one delete query per reservation, removing every link row with that
            // reservation's Id.
            foreach(var entity in entities) {
                db.GetTable<ReservesTablesTableItem>()
                .Where(item => item.ReserveId == entity.Id)
                .Delete();
            }
        }

        private static readonly ILog Log = LogFactory.Instance.GetLogger<ReservesDataAccessor>();
    }
}
