/*
 * Reports free disk space on a drive in whole megabytes and compares it with a threshold given in
 * that same unit.
 */
using System.Globalization;
using System.IO;

namespace Brarovo.CashServer.Services.Helpers
{
    public static class DriveThresholdHelper
    {
        public static (bool IsExceeded, long FreeSpace) IsThresholdExceeded(char driveLetter, long threshold)
        {
            var freeSpace = GetFreeSpace(driveLetter);
            // Strictly less: free space equal to the threshold does not count as exceeded.
            return (freeSpace < threshold, freeSpace);
        }

        public static long GetFreeSpace(char driveLetter)
        {
            var driveInfo = new DriveInfo(driveLetter.ToString(CultureInfo.InvariantCulture));
            // Integer division truncates: 1,572,863 bytes gives 1 MB, so a threshold of 2 counts
            // as exceeded.
            return driveInfo.AvailableFreeSpace / 1024 / 1024; // Mb
        }
    }
}
