// Stand-in for BLToolkit.Reflection.InitContext: what an object factory is told about the row
// being mapped.
using BLToolkit.Mapping;

namespace BLToolkit.Reflection
{
    public sealed class InitContext
    {
        /// <summary>Reads the source row's values.</summary>
        public IMapDataSource DataSource { get; set; }

        /// <summary>The row (a data record) being mapped.</summary>
        public object SourceObject { get; set; }

        public MappingSchema MappingSchema { get; set; }

        public ObjectMapper ObjectMapper { get; set; }
    }
}
