/*
 * Shuts down the terminal after a chain of checks: the upgrade guard, a CAN_SHUTDOWN_TERMINAL
 * permission dialog and a yes/no confirmation, any of which can return false. It then fires the
 * shutdown event for the authorizing user and hands ShutdownTerminal to TryStopServer as a
 * callback. In debug mode that callback closes the WPF application; otherwise it enables the
 * shutdown privilege on the process token and asks Windows to power off.
 */
using System;
using System.Runtime.InteropServices;
using Brarovo.Data;
using IxteMex.Common;
using IxteMex.Controllers.Core;
using IxteMex.Common.Ui;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using MainControllerInstance = IxteMex.Common.MainControllerInstance;

namespace IxteMex.Controllers
{
	internal sealed class SystemOperationsController : OperationsController, ISystemOperationsController
	{
		/// <summary>
		/// Matches a Win32 TOKEN_PRIVILEGES holding one LUID_AND_ATTRIBUTES entry; Pack = 1 places
		/// the long directly after the count with no padding.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		private struct TokPriv1Luid
		{
			public int Count;
			public long Luid;
			public int Attr;
		}

		private const int EwxShutdown = 0x00000001;
		private const int EwxForceIfHung = 0x00000010;
		private const int SePrivilegeEnabled = 0x00000002;
		private const int TokenQuery = 0x00000008;
		private const int TokenAdjustPrivileges = 0x00000020;
		private const string SeShutdownName = "SeShutdownPrivilege";

		[DllImport("kernel32.dll", ExactSpelling = true)]
		private static extern IntPtr GetCurrentProcess();

		[DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);

		[DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev,
			IntPtr relen);

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		private static extern bool ExitWindowsEx(int flg, int rea);

		public bool TryShutdownTerminal()
		{
			if (!MainControllerInstance.Instance.CheckSystemShutdownWhilePreparingToUpgrade())
				return false;

			var authData = MessageBox.ShowCheckPermission(Permission.CAN_SHUTDOWN_TERMINAL);
			if (authData == null)
				return false;

			if (
				!MessageBox.ShowYesNo(
					SystemOperationsLocalResources.ConfirmationComputerShutdown,
					SystemOperationsLocalResources.ComputerShutdownMessageTitle))
				return false;

			Services.FrontEvents.FireShutdownTerminalRun(authData.User);

			// A true result means the shutdown was handed to TryStopServer, not that it has
			// finished.
			MainControllerInstance.Instance.TryStopServer(ShutdownTerminal);
			return true;
		}

		private void ShutdownTerminal()
		{
			Log.Info("Terminal shutdown.");
			if (Services.Config.DebugMode)
				System.Windows.Application.Current.Shutdown();
			else
				DoExitWindows(EwxForceIfHung | EwxShutdown);
		}

		private static void DoExitWindows(int flg)
		{
			var currentProcess = GetCurrentProcess();
			var tkpriv = new TokPriv1Luid();
			var htok = IntPtr.Zero;
			// ExitWindowsEx needs SeShutdownPrivilege enabled on the caller's token. The token is
			// therefore opened with adjust and query rights, the privilege's LUID is looked up
			// into the struct and enabled, and only then is the exit requested with reason 0.
			OpenProcessToken(currentProcess, TokenAdjustPrivileges | TokenQuery, ref htok);
			tkpriv.Count = 1;
			tkpriv.Luid = 0;
			tkpriv.Attr = SePrivilegeEnabled;
			LookupPrivilegeValue(null, SeShutdownName, ref tkpriv.Luid);
			AdjustTokenPrivileges(htok, false, ref tkpriv, 0, IntPtr.Zero, IntPtr.Zero);
			ExitWindowsEx(flg, 0);
		}
	}
}
