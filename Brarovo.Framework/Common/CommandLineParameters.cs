using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Named command-line parameters written as <c>/Name:value</c>, one argument each.
    /// <see cref="ToString"/> gives an argument string that, split by the system into
    /// arguments, reads back to the same parameters; parameters with a null value are left out.
    /// </summary>
    public sealed class CommandLineParameters
    {
        private readonly Dictionary<string, string> parameters;

        public CommandLineParameters(IDictionary<string, string> parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            this.parameters = parameters.Where(p => p.Value != null)
                .ToDictionary(p => p.Key, p => p.Value, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Reads the <c>/Name:value</c> arguments; other arguments are ignored.</summary>
        public CommandLineParameters(string[] commandLine)
        {
            if (commandLine == null)
                throw new ArgumentNullException(nameof(commandLine));

            parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var argument in commandLine)
            {
                var separator = argument?.IndexOf(':') ?? -1;
                if (separator > 1 && argument[0] == '/')
                    parameters[argument.Substring(1, separator - 1)] = argument.Substring(separator + 1);
            }
        }

        /// <summary>The value of the parameter, or null when it was not given.</summary>
        public string this[string name]
        {
            get
            {
                string value;
                return parameters.TryGetValue(name, out value) ? value : null;
            }
        }

        public override string ToString()
        {
            return string.Join(" ", parameters.Select(p => Quote("/" + p.Key + ":" + p.Value)));
        }

        /// <summary>Quotes one argument by the rules the system uses to split a command line.</summary>
        private static string Quote(string argument)
        {
            var result = new StringBuilder("\"");
            var backslashes = 0;
            foreach (var c in argument)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                // Backslashes before a quote are doubled, and the quote itself is escaped.
                result.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                result.Append(c);
            }

            // Backslashes before the closing quote are doubled so they stay part of the value.
            result.Append('\\', backslashes * 2);
            return result.Append('"').ToString();
        }
    }
}
