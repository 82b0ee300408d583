using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// The contractor (agent principal) of a cheque sale.
    /// </summary>
    [Serializable]
    public class Contractor
    {
        public Contractor()
        {
        }
    }
}
