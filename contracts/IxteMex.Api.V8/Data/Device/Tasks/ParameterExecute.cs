using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// One named parameter of a driver command.
    /// </summary>
    [Serializable]
    public class ParameterExecute
    {
        public ParameterExecute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
