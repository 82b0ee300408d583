/*
 * Adapts an RMS department to the cash server's department type. Conversion from RMS is handled
 * entirely by the shared DepartmentEntity reader, and conversion back to RMS carries only the
 * identifier.
 */
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Адаптер отделения.
    /// </summary>
    [ServerRootEntity]
    public sealed class Department : DepartmentEntity, IRmsAssignable<Brarovo.Data.Department>, IDepartment
    {
        #region Methods

        public void ConvertFrom(Brarovo.Data.Department source, IDeserializationContext cache)
        {
            ReadDepartmentEntityFields(source, cache);
        }

        /// <summary>
        /// Only Id is copied into the new RMS department. Every other field of the result keeps its
        /// default value.
        /// </summary>
        public Brarovo.Data.Department ConvertTo()
        {
            return new Brarovo.Data.Department
            {
                Id = base.Id,
            };
        }

        #endregion
    }
}
