namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Clears the PLU memory of a scale (front copy of Brarovo.Data.ClearPluTask).
    /// </summary>
    public class ClearPluTask : ScaleRegisterTask
    {
        // used for serialization
        private ClearPluTask()
        {
        }
    }
}
