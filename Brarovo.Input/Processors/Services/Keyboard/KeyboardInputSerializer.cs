using System;
using System.Text;
using System.Windows.Input;
using Brarovo.Framework.Common;

namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>
    /// The written form of the keys a keyboard reader types (its prefix and suffix): a character
    /// stands for itself, a key that types no character is its key name in braces ({Enter}, {F12},
    /// {Tab}), and "{{" and "}}" are the braces themselves. The form is this framework's: no file
    /// of the project shows one.
    /// </summary>
    public static class KeyboardInputSerializer
    {
        /// <summary>Throws a <see cref="BrarovoException"/> when the text is not in that form.</summary>
        public static void Validate(string keys)
        {
            Normalize(keys);
        }

        /// <summary>A key that typed the character.</summary>
        internal static string Serialize(char character)
        {
            return character == '{' ? "{{" : character == '}' ? "}}" : character.ToString();
        }

        /// <summary>A key that typed no character.</summary>
        internal static string Serialize(Key key)
        {
            return "{" + key + "}";
        }

        /// <summary>
        /// The text as <see cref="Serialize(char)"/> and <see cref="Serialize(Key)"/> write it (key
        /// names as the Key enumeration spells them), so that what a reader typed and what was set
        /// compare as strings.
        /// </summary>
        internal static string Normalize(string keys)
        {
            var result = new StringBuilder();
            for (var i = 0; i < (keys ?? string.Empty).Length; i++)
            {
                var c = keys[i];
                if (c == '}')
                {
                    if (i + 1 >= keys.Length || keys[i + 1] != '}')
                        throw new BrarovoException($"'}}' at {i + 1} is not closing a key name; write '}}}}' for the brace itself.");
                    result.Append("}}");
                    i++;
                }
                else if (c == '{')
                {
                    if (i + 1 < keys.Length && keys[i + 1] == '{')
                    {
                        result.Append("{{");
                        i++;
                        continue;
                    }
                    var end = keys.IndexOf('}', i + 1);
                    if (end < 0)
                        throw new BrarovoException($"The key name started at {i + 1} has no closing '}}'.");
                    var name = keys.Substring(i + 1, end - i - 1);
                    if (!Enum.TryParse(name, true, out Key key) || !Enum.IsDefined(typeof(Key), key) || key == Key.None)
                        throw new BrarovoException($"'{name}' is not a key name.");
                    result.Append(Serialize(key));
                    i = end;
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}
