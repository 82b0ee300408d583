/*
 * A mutable value pair, registered as an RPC data class and exposed through the driver-side
 * ICodePageCommandMapping interface; both strings are stored as given, with no check on either.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Pairs a code page name with the printer command string that selects it.
    /// </summary>
    [DataClass(RpcId = "CodePageCommandMapping")]
    public class CodePageCommandMapping : Brarovo.Framework.Common.Print.VirtualTape.Drivers.ICodePageCommandMapping
    {
        /// <summary>
        /// Leaves CodePage and Command null until the setters fill them.
        /// </summary>
        public CodePageCommandMapping()
        {
        }

        /// <summary>
        /// Null or empty arguments are kept as they are.
        /// </summary>
        public CodePageCommandMapping(string codePage, string command)
        {
            this.codePage = codePage;
            this.command = command;
        }

        private string codePage;
        public string CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        private string command;
        public string Command
        {
            get { return command; }
            set { command = value; }
        }
    }
}
