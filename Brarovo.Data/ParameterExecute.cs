using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A named value passed with an outside command (CommandExecute) or a direct I/O task.
    /// </summary>
    [DataClass("ParameterExecute")]
    public class ParameterExecute
    {
        public ParameterExecute() {}

        public ParameterExecute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// "Name=Value", the form CommandExecute.ToString joins.
        /// </summary>
        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }
}
