/*
 * Describes a store as a kind of account. It adds a required parent entity, an optional GLN, an
 * optional external id and an address. Both full constructors pass id, name and type to the
 * account base, one of them also a description, and then record the parent. The NpeParent setter
 * refuses null, while the parameterless constructor leaves the parent unset until it is assigned.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("Store")]
    public class Store : Account
    {
        #region Constructors

        /// <summary>
        /// Public yet Obsolete, so calls from C# compile with a warning. It leaves NpeParent null.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public Store()
        {
        }

        public Store(Guid id, LocalizableValue name, AccountType type, String description, CorporatedEntity npeParent)
            : base(id, name, type, description)
        {
            this.npeParent = npeParent;
        }

        /// <summary>
        /// Same as the constructor above but without a description argument, so it uses the
        /// three-argument base constructor.
        /// </summary>
        public Store(Guid id, LocalizableValue name, AccountType type, CorporatedEntity npeParent)
            : base(id, name, type)
        {
            this.npeParent = npeParent;
        }

        #endregion

        #region Properties

        [NotNullField]
        private CorporatedEntity npeParent;

        public CorporatedEntity NpeParent
        {
            get { return npeParent; }
            set
            {
                // Throws rather than storing null, keeping the NotNullField rule once the parent
                // is set through the property. The constructors assign the field directly.
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                npeParent = value;
            }
        }

        private User representativeSupplier;

        /// <summary>
        /// Exposes only a getter, so callers cannot assign the supplier through this property.
        /// </summary>
        public User RepresentativeSupplier
        {
            get { return representativeSupplier; }
        }

        private string gln;

        public string Gln
        {
            get { return gln; }
            set { gln = value; }
        }

        private Guid? externalStoreGuid;

        public Guid? ExternalStoreGuid
        {
            get { return externalStoreGuid; }
            set { externalStoreGuid = value; }
        }

        private string address;

		/// <summary>
		/// Адрес склада, на котором он располагатеся.
		/// </summary>
        public String Address
        {
            get { return address; }
            set { address = value; }
        }
        #endregion
    }
}
