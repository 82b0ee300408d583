using Brarovo.Framework.Data;

namespace Brarovo.Data {
    #region Типы алкогольной продукции
    /// <summary>
    /// Типы алкогольной продукции
    /// </summary>
    [DataClassAttribute("EgaisProductType")]
    public enum EgaisProductType {
        /// <summary>
        /// Алкогольный напиток.
        /// </summary>
        AP,
        /// <summary>
        /// Members without their own comment still map to the server by name.
        /// </summary>
        SSP,
        SSNP,
        /// <summary>
        /// Спирт.
        /// </summary>
        SPIRIT,
        UBP,
    }
    #endregion
}
