using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Тип корректировки накладной поступления
    /// </summary>
    [DataClassAttribute("CostCorrectionType")]
    public enum CostCorrectionType {
        /// <summary>
        /// OFF disables correction. AUTO and SCHEDULE choose how it is triggered.
        /// </summary>
        OFF,
        
        AUTO,
        
        SCHEDULE,
    }
}
