/*
 * Root entity for an accounting category with a localizable name, a code, a system flag and three
 * franchise ids. The code starts as an empty string and its setter rejects null, though the
 * constructors assign it directly. The franchise ids are optional Guids set only through their
 * properties.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /** Аккаунт счёта */
    [RootEntity]
    [DataClass( "AccountingCategory" )]
    [PublicAPI]
    public class AccountingCategory : LocalizableNamePersistedEntity
    {
        /**
         * Код аккаунта
         */
        [NotNullField]
        [HasDefaultValue]
        string code = "";

        /**
         * Системный?
         */
        bool system;

        /// <see cref="FranchiseUniqueId"/>
        private Guid? franchiseUniqueId;

        /// <see cref="FranchiseOriginalId"/>
        [Obsolete( "Deprecated in Java code" )]
        private Guid? franchiseOriginalId;

        /// <see cref="FranchiseMasterId"/>
        private Guid? franchiseMasterId;

        /// <summary>
        /// Public only so remote calls can create instances. It leaves code as the empty string and
        /// system as false.
        /// </summary>
        [Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
        public AccountingCategory()
        {
        }

        public AccountingCategory( Guid id, LocalizableValue name, string code, bool system )
            : base( id, name )
        {
            this.code = code;
            this.system = system;
        }

        /// <summary>
        /// Leaves system false.
        /// </summary>
        public AccountingCategory( Guid id, LocalizableValue name, string code )
            : base( id, name )
        {
            this.code = code;
        }

        public string Code
        {
            get { return code; }
            set
            {
                // Keeps the NotNullField rule for code by throwing ArgumentNullException; an empty
                // string is still accepted.
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                code = value;
            }
        }

        public bool System
        {
            get { return system; }
            set { system = value; }
        }

        /**
         * UUID в фрачайзников
         */
        public Guid? FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        /**
         * Везде в Java коде ID в фрачайзников
         */
        [Obsolete( "Deprecated in Java code" )]
        public Guid? FranchiseOriginalId
        {
            // Obsolete, and stored independently of FranchiseUniqueId and FranchiseMasterId.
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }

        /**
         * В фрачах - UUID мастерфилиала
         */
        public Guid? FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set { franchiseMasterId = value; }
        }
    }
}
