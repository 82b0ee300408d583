using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class GetFiscalTagsTask
    {
        public int FdNumber { get; set; }
    }
}
