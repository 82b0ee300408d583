using System;

namespace Brarovo.Framework.Common.XmlSerialization
{
    /// <summary>An entity that could not be read or written as XML.</summary>
    public class SerializerException : Exception
    {
        public SerializerException(string message)
            : base(message)
        {
        }
    }
}
