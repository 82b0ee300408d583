using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A driver command the cash register takes, with the resource name of its title and its parameters.
    /// </summary>
    [Serializable]
    public class SupportedCommand
    {
        public string Name { get; set; }

        public string ResourceName { get; set; }

        public List<RequiredParameter> Parameters { get; set; }
    }
}
