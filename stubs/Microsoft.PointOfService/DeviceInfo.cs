// Stand-in for Microsoft.PointOfService.DeviceInfo (POS for .NET): a point-of-service device found on
// the machine, named by its service object.
namespace Microsoft.PointOfService
{
    public class DeviceInfo
    {
        public DeviceInfo(string serviceObjectName)
        {
            ServiceObjectName = serviceObjectName;
        }

        public string ServiceObjectName { get; }

        public string Description { get; set; }
    }
}
