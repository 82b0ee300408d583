using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A driver command by name with its parameters.
    /// </summary>
    [Serializable]
    public class CommandExecute
    {
        public CommandExecute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public List<ParameterExecute> Parameters { get; set; }
    }
}
