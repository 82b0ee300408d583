// Stand-in for BLToolkit.Mapping.MappingSchema: converts values between objects and the database,
// and keeps the object mappers of the types it maps.
using System;
using System.Collections.Concurrent;
using System.Globalization;

namespace BLToolkit.Mapping
{
    public class MappingSchema
    {
        private readonly ConcurrentDictionary<Type, ObjectMapper> objectMappers = new ConcurrentDictionary<Type, ObjectMapper>();

        public static MappingSchema Default { get; } = new MappingSchema();

        public ObjectMapper GetObjectMapper(Type type) => objectMappers.GetOrAdd(type, t => new ObjectMapper(t, this));

        /// <summary>True for a missing value: null or a database null.</summary>
        public virtual bool IsNull(object value) => value == null || value is DBNull;

        /// <summary>The value to send to the database for a member of <paramref name="systemType"/>; enums go as their numbers.</summary>
        public virtual object ConvertParameterValue(object value, Type systemType) =>
            value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture) : value;

        /// <summary>A database value as <paramref name="conversionType"/>; null and database null give the type's default.</summary>
        public virtual object ConvertChangeType(object value, Type conversionType)
        {
            var type = Nullable.GetUnderlyingType(conversionType) ?? conversionType;
            if (IsNull(value))
                return conversionType.IsValueType && type == conversionType ? Activator.CreateInstance(conversionType) : null;
            if (conversionType.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return value is string name ? Enum.Parse(type, name) : Enum.ToObject(type, value);
            if (type == typeof(Guid))
                return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
            if (type == typeof(TimeSpan) && value is string text)
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
