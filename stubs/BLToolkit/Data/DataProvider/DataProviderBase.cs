// Stand-in for BLToolkit.Data.DataProvider.DataProviderBase: how one database names parameters
// and quotes fields and tables.
using System;
using System.Data;

namespace BLToolkit.Data.DataProvider
{
    public abstract class DataProviderBase
    {
        public abstract string Name { get; }

        /// <summary>Turns a name into a parameter name, a quoted field or table, or a parameter name back into a name.</summary>
        public virtual object Convert(object value, ConvertType convertType)
        {
            var name = value as string ?? throw new ArgumentException("A name is expected.", nameof(value));
            switch (convertType)
            {
                case ConvertType.NameToQueryParameter:
                case ConvertType.NameToCommandParameter:
                    return "@" + name;
                case ConvertType.NameToQueryField:
                case ConvertType.NameToQueryTable:
                    return "[" + name + "]";
                case ConvertType.ParameterToName:
                    return name.Length > 0 && (name[0] == '@' || name[0] == ':') ? name.Substring(1) : name;
                default:
                    throw new ArgumentOutOfRangeException(nameof(convertType));
            }
        }

        public virtual void SetParameterValue(IDbDataParameter parameter, object value)
        {
            parameter.Value = value ?? DBNull.Value;
        }
    }
}
