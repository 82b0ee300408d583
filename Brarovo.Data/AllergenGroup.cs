using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Список аллергенов(группы аллергенов).
    /// </summary>
    [RootEntity]
    [DataClass( "AllergenGroup" )]
    [PublicAPI]
    public class AllergenGroup : LocalizableNamePersistedEntity
    {
        /// <summary>Код группы аллергенов группа аллергенов.</summary>
        private string code;

        /// <summary>ID аллергенов группы во франчайзинговых системах</summary>
        private Guid? franchiseUniqueId;

        /// <summary>Старый ID аллергенов группы во франчайзинговых системах. Предоставлен для совместимости с кодом на Java</summary>
        [Obsolete( "Deprecated in Java code" )]
        private Guid? franchiseOriginalId;

        /// <summary>FranchiseMasterId. В фрачах - UUID мастерфилиала</summary>
        private Guid? franchiseMasterId;

        /// <summary>
        /// Code and all franchise ids stay null.
        /// </summary>
        protected AllergenGroup()
        {
        }

        /// <summary>
        /// Code has no NotNull rule here, so null is stored as given.
        /// </summary>
        public AllergenGroup( Guid id, LocalizableValue name, string code )
            : base( id, name )
        {
            this.code = code;
        }

        /// <summary>
        /// Code stays null in this overload, unlike AccountingCategory, whose code defaults to an
        /// empty string.
        /// </summary>
        public AllergenGroup( Guid id, LocalizableValue name )
            : base( id, name )
        {
        }

        /// <summary>Код группы аллергенов группа аллергенов. <see cref="code"/></summary>
        public string Code
        {
            get { return code; }
            // Accepts null and empty values without checks.
            set { code = value; }
        }

        /// <summary>ID аллергенов группы во франчайзинговых системах. <see cref="franchiseUniqueId"/></summary>
        public Guid? FranchiseUniqueId
        {
            // Null means no franchise id is set.
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        /// <summary>Старый ID аллергенов группы во франчайзинговых системах. Предоставлен для совместимости с кодом на Java. <see cref="franchiseOriginalId"/></summary>
        [Obsolete( "Deprecated in Java code" )]
        public Guid? FranchiseOriginalId
        {
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }

        /// <summary>FranchiseMasterId. В фрачах - UUID мастерфилиала</summary>
        public Guid? FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set { franchiseMasterId = value; }
        }
    }
}
