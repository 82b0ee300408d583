// Stand-in for BLToolkit.Mapping.IMapDataSource: reads the values of a source object by index.
using System;

namespace BLToolkit.Mapping
{
    public interface IMapDataSource
    {
        int Count { get; }

        string GetName(int index);

        object GetValue(object o, int index);

        Guid GetGuid(object o, int index);
    }
}
