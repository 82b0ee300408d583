using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Кастомное поле юридического лица для юрагентов и пищевиков, содержит коды проекта и тендера
    /// </summary>
    [DataClass( "CustomerPublicOrganizationDetailsInfo" )]
    public class CustomerPublicOrganizationDetailsInfo {
        /// <summary>
        /// Only the implicit public constructor exists. Both codes start null and are stored
        /// without checks.
        /// </summary>
        private string projectCode;
        /// <summary>
        /// Код проекта
        /// </summary>
        public string ProjectCode {
            get { return projectCode; }
            set { projectCode = value; }
        }

        private string tenderCode;
        /// <summary>
        /// Код тендера
        /// </summary>
        public string TenderCode {
            get { return tenderCode; }
            set { tenderCode = value; }
        }
    }
}
