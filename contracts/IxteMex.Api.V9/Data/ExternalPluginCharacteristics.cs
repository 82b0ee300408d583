using System;

namespace IxteMex.Api.Data
{
    public static class ExternalPluginCharacteristics
    {
        /// <summary>Operations a plug-in may perform, as bits.</summary>
        [Flags]
        public enum AllowedOperations
        {
            None = 0,
            CONTROL_PAYMENTS = 1
        }
    }
}
