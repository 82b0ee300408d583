/*
 * Maps a product group to a database table through LinqToDB column attributes and fills it from
 * the matching Brarovo.Data model. Each mapped property hides a ProductTreeEntity member with
 * `new` and delegates to the base, so the column attributes sit here while the values live in the
 * base class. ConvertFrom reads the shared tree fields through ReadProductTreeEntityFields, then
 * copies the code into FastCode and works out the department visibility flag. Guid columns carry a
 * second SQLite-specific mapping that stores them as TEXT with case-insensitive collation.
 */
using LinqToDB.Mapping;
using LinqToDB.Reflection;
using Brarovo.CashServer;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    [Table(Name = "ProductGroups")]
    [GenerateAdoNetHelpers]
    [ObjectFactory(typeof(ServerEntityObjectFactory<ProductGroup>))]
    public sealed class ProductGroup : ProductTreeEntity, IRmsAssignable<Brarovo.Data.ProductGroup>, IProductGroup
    {
        #region Queriable

        /// <summary>
        /// The attribute tagged with the "SQLite" configuration applies only under that
        /// configuration, storing the Guid as TEXT with NOCASE collation; the untagged attribute
        /// covers other configurations.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        [Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public new Guid Id
        {
            get { return base.Id; }
            set { base.Id = value; }
        }

        [Column(CanBeNull=false)]
        public new int Revision
        {
            get { return base.Revision; }
            set { base.Revision = value; }
        }

        [Column(CanBeNull = false)]
        public new bool Deleted
        {
            get { return base.Deleted; }
            set { base.Deleted = value; }
        }

        /// <summary>
        /// NameValue and NameResourceId are two columns for one localizable name: the base returns
        /// null from whichever does not match the name's kind and ignores null on set, so a row
        /// with one column null keeps the name taken from the other.
        /// </summary>
        [Column(CanBeNull=true, DbType = "nvarchar(4000)")]
        public new string NameValue
        {
            get { return base.NameValue; }
            set { base.NameValue = value; }
        }

        [Column(CanBeNull = true, DbType = "nvarchar(4000)")]
        public new string NameResourceId
        {
            get { return base.NameResourceId; }
            set { base.NameResourceId = value; }
        }

        /// <summary>
        /// The parent is stored in a ParentId column typed as a Guid (uniqueidentifier, or NOCASE
        /// TEXT on SQLite), with the IProductGroup member mapper handling the value.
        /// </summary>
        [Column(CanBeNull = true, Name = "ParentId", DbType = "uniqueidentifier")]
        [Column(CanBeNull = true, Name = "ParentId", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IProductGroup))]
        public new IProductGroup Parent
        {
            get { return base.Parent; }
            set { base.Parent = value; }
        }

        /// <summary>
        /// Colours are stored as nullable integers through the RgbColor? member mapper; a null
        /// column leaves the colour unset.
        /// </summary>
        [Column(CanBeNull = true, DbType = "integer")]
        [MemberMapper(typeof(RgbColor?))]
        public new RgbColor? Color
        {
            get { return base.Color; }
            set { base.Color = value; }
        }

        [Column(CanBeNull = true, DbType = "integer")]
        [MemberMapper(typeof(RgbColor?))]
        public new RgbColor? FontColor
        {
            get { return base.FontColor; }
            set { base.FontColor = value; }
        }

        [Column(CanBeNull = false)]
        public new int Position
        {
            get { return base.Position; }
            set { base.Position = value; }
        }

        /// <summary>
        /// Num is declared non-null, which the base keeps by defaulting it to an empty string and
        /// replacing a null source number with one.
        /// </summary>
        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public new string Num
        {
            get { return base.Num; }
            set { base.Num = value; }
        }

        [Column(CanBeNull = true)]
        [Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public new Guid? ImageId
        {
            get { return base.ImageId; }
            set { base.ImageId = value; }
        }

        /// <summary>
        /// Имеет значение null если это не корневая группа
        /// </summary>
        [Column(CanBeNull = true)]
        public bool? IsVisibleInCurrentDepartment { get; set; }

        /// <summary>
        /// Initialised to an empty string so the non-null column holds a value even before
        /// ConvertFrom runs.
        /// </summary>
        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public string FastCode { get; set; } = string.Empty;

        #endregion

        /// <summary>
        /// Reads the shared tree fields first, including Parent, then FastCode from source.Code,
        /// then the visibility flag, which looks only at the source.
        /// </summary>
        public void ConvertFrom(Brarovo.Data.ProductGroup source, IDeserializationContext cache)
        {
            ReadProductTreeEntityFields(source, cache);
            FastCode = source.Code;
            IsVisibleInCurrentDepartment = CalculateVisibilityInCurrentDepartment(source);
        }

        /// <summary>
        /// Returns null for a non-root group and true when there is no filter; otherwise the result
        /// is Excluding compared with "no departments listed". Examples: excluding with an empty
        /// list gives true, excluding with departments gives false, including with an empty list
        /// gives false, and including with departments gives true.
        /// </summary>
        private static bool? CalculateVisibilityInCurrentDepartment(Brarovo.Data.ProductGroup source)
        {
            if (source.Parent != null)
            {
                return null;
            }
            if (source.VisibilityFilter == null)
            {
                return true;
            }
            return source.VisibilityFilter.Excluding == (source.VisibilityFilter.Departments.Count == 0);
        }
    }
}
