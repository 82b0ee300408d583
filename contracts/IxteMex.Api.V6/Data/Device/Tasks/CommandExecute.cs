using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A driver command with its parameters.
    /// </summary>
    [Serializable]
    public sealed class CommandExecute
    {
        public CommandExecute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public List<ParameterExecute> Parameters { get; set; }
    }
}
