using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// How the cheque report groups its rows: by sessions or by a date period (the subclasses).
    /// </summary>
    [DataClass("ChequeReportDetalizationType")]
    public abstract class ChequeReportDetalizationType
    {
        /// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры. </summary>
        protected ChequeReportDetalizationType()
        {
        }
    }
}
