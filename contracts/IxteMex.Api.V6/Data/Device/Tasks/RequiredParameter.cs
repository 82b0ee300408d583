using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A parameter a driver command needs: its name, the resource names of its title and tip, and its type.
    /// </summary>
    [Serializable]
    public class RequiredParameter
    {
        public string Name { get; set; }

        public string ResourceName { get; set; }

        public string ResourceTip { get; set; }

        public string Type { get; set; }
    }
}
