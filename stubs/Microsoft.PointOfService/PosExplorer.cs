// Stand-in for Microsoft.PointOfService.PosExplorer (POS for .NET), which lists the service objects
// installed on the machine. POS for .NET's device registry is not present here, so no device of any
// type is found.
using System.Collections;

namespace Microsoft.PointOfService
{
    public class PosExplorer
    {
        public DeviceCollection GetDevices(string type)
        {
            return new DeviceCollection();
        }
    }

    public class DeviceCollection : ReadOnlyCollectionBase
    {
    }

    public static class DeviceType
    {
        public const string Msr = "Msr";
        public const string PosKeyboard = "PosKeyboard";
    }
}
