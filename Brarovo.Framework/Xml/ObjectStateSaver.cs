using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using log4net;

namespace Brarovo.Framework.Xml
{
    /// <summary>
    /// Saves objects to XML and loads them back with <see cref="XmlSerializer"/> (so the classes'
    /// Xml* attributes apply). Saving reports failure by its result instead of throwing.
    /// </summary>
    public static class ObjectStateSaver
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ObjectStateSaver));

        public static LoadState LoadObject<T>(string filePath, out T obj)
        {
            obj = default(T);
            if (!File.Exists(filePath))
            {
                return LoadState.Missing;
            }

            try
            {
                using (var reader = XmlReader.Create(filePath))
                {
                    return LoadObject(reader, typeof(T), ref obj);
                }
            }
            catch (IOException ex)
            {
                Log.Error("Cannot read file '" + filePath + "'", ex);
                return LoadState.FileReadingFailure;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error("Cannot read file '" + filePath + "'", ex);
                return LoadState.FileReadingFailure;
            }
        }

        /// <summary>
        /// Reads an object of <paramref name="objectType"/>; <paramref name="obj"/> is changed only
        /// when that succeeds.
        /// </summary>
        public static LoadState LoadObject<T>(XmlReader reader, Type objectType, ref T obj)
        {
            try
            {
                obj = (T)new XmlSerializer(objectType).Deserialize(reader);
                return LoadState.Success;
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("Cannot deserialize " + objectType, ex);
                return LoadState.Corrupted;
            }
            catch (InvalidCastException ex)
            {
                Log.Error("Cannot deserialize " + objectType, ex);
                return LoadState.Corrupted;
            }
        }

        public static bool SaveObjectState<T>(string filePath, T obj)
        {
            try
            {
                using (var writer = new StreamWriter(filePath))
                {
                    return SaveObjectState(writer, obj);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Cannot save " + typeof(T) + " to '" + filePath + "'", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the object under its runtime type.
        /// </summary>
        public static bool SaveObjectState<T>(TextWriter writer, T obj)
        {
            try
            {
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("Cannot serialize " + obj.GetType(), ex);
                return false;
            }
        }
    }
}
