/*
 * Holds an allergen group's code and name and carries them through serialization. GetObjectData
 * writes both values under the keys "Code" and "Name", and the private constructor reads them back
 * under the same keys, so a name changed on one side must be changed on the other.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Группа аллергена (См. <see cref="IDish.AllergenGroups">IDish.AllergenGroups</see>)
    /// </summary>
    [Serializable]
    sealed class AllergenGroup: IxteMex.Api.Data.Orders.IAllergenGroup
    {
        /// <summary>
        /// Код группы аллергена
        /// </summary>
        public String Code { get; set; }

        /// <summary>
        /// Наименование группы аллергена
        /// </summary>
        public String Name { get; set; }

        #region ISerializable members

        /// <summary>
        /// Leaves Code and Name null until a caller sets them.
        /// </summary>
        public AllergenGroup(){}

        /// <summary>
        /// Reads the values GetObjectData stored. GetValue throws if a key is missing, so data
        /// written without "Code" or "Name" cannot be restored here.
        /// </summary>
        AllergenGroup( SerializationInfo info, StreamingContext context )
        {
            Code = (String)info.GetValue( "Code", typeof( String ) );
            Name = (String)info.GetValue( "Name", typeof( String ) );
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( info == null )
            {
                throw new ArgumentNullException( "info" );
            }
            // A null Code or Name is stored as null and comes back as null.
            info.AddValue( "Code", Code );
            info.AddValue( "Name", Name );
        }

        #endregion
    }
}
