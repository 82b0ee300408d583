using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A named parameter of a driver command.
    /// </summary>
    [Serializable]
    public sealed class ParameterExecute
    {
        public ParameterExecute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}
