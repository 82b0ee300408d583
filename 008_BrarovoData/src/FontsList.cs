/*
 * An agent result carrying a list of font names. The list is created empty with the object and is
 * never replaced, and callers fill it through the Fonts getter.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;

namespace Brarovo.Data
{
    [DataClass("FontsList")]
    public class FontsList : AgentOkResult
    {
        [HasDefaultValue]
        [NotNullField]
        private readonly List<string> fonts = new List<string>();

        protected FontsList() { }

        public FontsList(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings)
            : base(agentId, localTime, name, taskId, success, message, warnings)
        { }

        public List<string> Fonts
        {
            get { return fonts; }
        }
    }
}
