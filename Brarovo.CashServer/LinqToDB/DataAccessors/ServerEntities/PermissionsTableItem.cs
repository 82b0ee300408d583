/*
 * Maps a Permissions row pairing a permission owner id with a permission string of up to 4000
 * characters and its PermissionState. All three columns are non-nullable, and PermissionOwnerId is
 * marked IsForeignKey.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.Data;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "Permissions")]
    [AdoNetHelpers.GenerateAdoNetHelpers]
    internal sealed class PermissionsTableItem
    {
        #region Properties

        [AdoNetHelpers.IsForeignKey]
        [Column(CanBeNull = false)]
        public Guid PermissionOwnerId
        {
            get;
            set;
        }

        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public string Permission
        {
            get;
            set;
        }

        [Column(CanBeNull = false)]
        public PermissionState PermissionState
        {
            get;
            set;
        }

        #endregion
    }
}
