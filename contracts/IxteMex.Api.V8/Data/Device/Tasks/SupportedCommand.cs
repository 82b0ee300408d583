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
        public SupportedCommand(string name, string resourceName)
        {
            Name = name;
            ResourceName = resourceName;
        }

        public string Name { get; set; }

        public string ResourceName { get; set; }

        public List<RequiredParameter> Parameters { get; set; }
    }
}
