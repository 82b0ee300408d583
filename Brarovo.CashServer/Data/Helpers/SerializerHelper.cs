/*
 * Turns URL-escaped XML text back into an object of type T using XmlSerializer.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Brarovo.CashServer.Data.Helpers
{
    public static class SerializerHelper
    {
        public static T DeserializeXML<T>(String text)
        {
            var serializer = new XmlSerializer(typeof(T));

            // The text is percent-unescaped first, so %3C becomes '<' before parsing.
            using (var stringReader = new StringReader(Uri.UnescapeDataString(text)))
            {
                return (T)serializer.Deserialize(stringReader);
            }
        }
    }
}
