/*
 * Pairs a code page with the command string tied to it; both are plain settable strings, and the
 * parameterless constructor leaves both null.
 */
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    [DataClass("CodePageCommandMapping")]
    public class CodePageCommandMapping : ICodePageCommandMapping
    {
        public CodePageCommandMapping()
        {
        }

        /// <summary>
        /// Stores both strings as given, without checking either.
        /// </summary>
        public CodePageCommandMapping(string codePage, string command)
        {
            this.codePage = codePage;
            this.command = command;
        }

        public string CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        public string Command
        {
            get { return command; }
            set { command = value; }
        }

        private string codePage; //Из списка стр кодов
        private string command;
    }
}
