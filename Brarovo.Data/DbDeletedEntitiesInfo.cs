using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Информация о ревизии последней удаленной сущности.
    /// </summary>
    [DataClass( "DbDeletedEntitiesInfo" )]
    public class DbDeletedEntitiesInfo
    {
        /// <summary>
        /// Конструктор класса для механизма обновлений по сети.
        /// </summary>
        public DbDeletedEntitiesInfo() : base()
        {
            // The parameterless constructor sets the same defaults the field types already have: a
            // null id and revision 0.
            id = null;
            maxRevisionWithoutDeletedEntities = 0;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="id">Идентификатор сервера.</param>
        /// <param name="maxRevisionWithoutDeletedEntities">Номер ревизии.</param>
        public DbDeletedEntitiesInfo( Guid? id, int maxRevisionWithoutDeletedEntities )
            : base()
        {
            this.id = id;
            this.maxRevisionWithoutDeletedEntities = maxRevisionWithoutDeletedEntities;
        }

        private Guid? id;

        /// <summary>
        /// The id is nullable, and a null id is allowed.
        /// </summary>
        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        private int maxRevisionWithoutDeletedEntities;

        /// <summary>
        /// Not nullable: the revision starts at 0 unless it is set.
        /// </summary>
        public int MaxRevisionWithoutDeletedEntities
        {
            get { return maxRevisionWithoutDeletedEntities; }
            set { maxRevisionWithoutDeletedEntities = value; }
        }
    }
}
