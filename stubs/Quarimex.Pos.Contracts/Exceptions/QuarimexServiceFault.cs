// Stand-in for Quarimex.Pos.Contracts.Exceptions.QuarimexServiceFault (card/loyalty POS server contract, not served by any registry): the fault body of a failed call.
namespace Quarimex.Pos.Contracts.Exceptions
{
    public class QuarimexServiceFault
    {
        /// <summary>Message to show on the front.</summary>
        public string FrontMessage { get; set; }
        /// <summary>Message for the log.</summary>
        public string ErrorMessage { get; set; }
        public QuarimexFaultReason FaultReason { get; set; }
    }
}
