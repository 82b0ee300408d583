using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// A device task done, with or without warnings.
    /// </summary>
    [Serializable]
    public class OkResult : PostResult
    {
        public OkResult(bool warnings)
        {
            Warnings = warnings;
        }

        public bool Warnings { get; set; }
    }
}
