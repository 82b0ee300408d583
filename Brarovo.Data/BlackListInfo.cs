using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Информационная часть черного списка
    /// (используется для создания и редактирования записей в черном списке).
    /// </summary>
    [DataClass("BlackListInfo")]
    public class BlackListInfo {
        /// <summary>
        /// Флаг указывающий, находится ли клиент в черном списке
        /// </summary>
        [HasDefaultValue]
        private bool inBlackList = false;

        /// <summary>
        /// Флаг указывающий, находится ли клиент в черном списке
        /// </summary>
        public bool InBlackList {
            // Stays false unless it is set, including after the reason constructor.
            get { return inBlackList; }
            set { inBlackList = value; }
        }

	    /// <summary>
	    /// Причина добавления в черный список
	    /// </summary>
        private string blackListReason;

	    /// <summary>
	    /// Причина добавления в черный список
	    /// </summary>
        public string BlackListReason {
            get { return blackListReason; }
            set { blackListReason = value; }
        }

        protected BlackListInfo() {
        }

        /// <summary>
        /// Stores only the reason. InBlackList stays false, so it must be set separately to mark
        /// the customer.
        /// </summary>
        public BlackListInfo( string blackListReason ) {
            this.blackListReason = blackListReason;
        }
    }
}
