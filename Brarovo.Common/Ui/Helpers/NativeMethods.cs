using System;
using System.Runtime.InteropServices;

namespace Brarovo.Common.Ui.Helpers
{
    /// <summary>
    /// GDI calls of the image helpers.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Frees a GDI object, such as the HBITMAP made by Bitmap.GetHbitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool DeleteObject(IntPtr hObject);
    }
}
