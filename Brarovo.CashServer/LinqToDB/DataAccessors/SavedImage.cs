/*
 * Maps rows of the Images table for linq2db, keyed by a Guid, with a nullable image-type column
 * holding raw bytes.
 */
using System;
using LinqToDB;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB.DataAccessors
{
    [Table(Name = "Images")]
    [AdoNetHelpers.GenerateAdoNetHelpers]
    internal sealed class SavedImage
    {
        #region Properties

        [Column(IsPrimaryKey = true)]
        public Guid Id
        {
            get;
            set;
        }

        [Column(CanBeNull = true, DbType = "image", DataType = DataType.Image)]
        public byte[] Image
        {
            get;
            set;
        }

        #endregion
    }
}
