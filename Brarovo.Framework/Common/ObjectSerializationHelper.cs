using System;
using System.IO;
using System.Xml;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Keeps entities as XML files of a folder, one file an entity, named by a prefix and the entity's
    /// id (so the prefix tells the kind of the file).
    /// </summary>
    public static class ObjectSerializationHelper
    {
        /// <summary>
        /// Writes the entity to its file. The text goes to a temporary file first and replaces the
        /// old file only when complete, so a crash leaves the old or the new file, never a part.
        /// </summary>
        public static void SaveObjectState(string directory, Entity entity, string prefix, string extension)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            Directory.CreateDirectory(directory);
            var path = GetFilePath(directory, entity.Id, prefix, extension);
            var temporaryPath = path + ".tmp";
            File.WriteAllText(temporaryPath, Serializer.GetXmlText(entity));
            if (File.Exists(path))
                File.Replace(temporaryPath, path, null);
            else
                File.Move(temporaryPath, path);
        }

        /// <summary>The entity of that id read from its file, or null when there is no file.</summary>
        public static object LoadObject(string directory, Guid objectId, Type objectType, string prefix, string extension)
        {
            var path = GetFilePath(directory, objectId, prefix, extension);
            return File.Exists(path) ? LoadObject(null, path, objectType, false) : null;
        }

        /// <summary>
        /// Reads the file as an <paramref name="objectType"/> (the file may name a class derived from
        /// it), entities resolved through <paramref name="context"/> (a new context when null).
        /// </summary>
        /// <param name="failOnUnknownElements">When true an element that names no field of its class throws; else it is skipped.</param>
        public static object LoadObject(IDeserializationContext context, string filePath, Type objectType, bool failOnUnknownElements)
        {
            using (var reader = XmlReader.Create(filePath))
            {
                return Serializer.Deserialize(objectType, reader, context ?? new DeserializationContext(), failOnUnknownElements);
            }
        }

        /// <summary>Deletes the file of the entity, if there is one.</summary>
        public static void DeleteObjectFile(string directory, Guid objectId, string prefix, string extension)
        {
            var path = GetFilePath(directory, objectId, prefix, extension);
            if (File.Exists(path))
                File.Delete(path);
        }

        private static string GetFilePath(string directory, Guid id, string prefix, string extension) =>
            Path.Combine(directory, prefix + "_" + id.ToString("N") + extension);
    }
}
