/*
 * Wraps a raw native window handle as an IWin32Window, so it can be passed where Windows Forms
 * expects an owner window.
 */
using System;
using System.Windows.Forms;

namespace IxteMex.Views.Cheques.Reports
{
    class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}
