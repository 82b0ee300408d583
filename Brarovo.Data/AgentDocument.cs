/*
 * Holds a document as a list of text lines; the getter returns the stored list itself, which may
 * be null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;

namespace Brarovo.Data
{
    [DataClass("AgentDocument")]
    public class AgentDocument
    {
        private List<string> lines;
        public List<string> Lines
        {
            get { return lines; }
            set { lines = value; }
        }
    }
}
