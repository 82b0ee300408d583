/*
 * Hosts a web browser that may only navigate to the support host named by the model bound as
 * DataContext, and cancels every other navigation. After each navigation it tries, through COM, to
 * switch the browser to silent and logs any failure.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Navigation;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

#nullable disable
namespace IxteMex.Views;

public sealed partial class TechSupportView
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
	private interface IOleServiceProvider
	{
		[PreserveSig]
		int QueryService([In] ref Guid guidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
	}

	public TechSupportView()
	{
		InitializeComponent();
	}

	private void Browser_Navigating(object sender, NavigatingCancelEventArgs e)
	{
		ITechSupportModel techSupportModel = (ITechSupportModel)base.DataContext;
		// A missing URI, a relative URI or an empty Host all cancel. Matching compares the host
		// alone and then host plus port, ignoring case: with Host "h:8080", a URI on h port 8080
		// passes only through the Authority check.
		if (e.Uri == null || !IsSupportHost(e.Uri, techSupportModel.Host))
		{
			e.Cancel = true;
		}
	}

	private static bool IsSupportHost(Uri uri, string host)
	{
		if (!uri.IsAbsoluteUri || string.IsNullOrEmpty(host))
		{
			return false;
		}
		return string.Equals(uri.Host, host, StringComparison.OrdinalIgnoreCase) || string.Equals(uri.Authority, host, StringComparison.OrdinalIgnoreCase);
	}

	private void Browser_Navigated(object sender, NavigationEventArgs e)
	{
		IOleServiceProvider oleServiceProvider = wBrowser.Document as IOleServiceProvider;
		if (oleServiceProvider == null)
		{
			return;
		}
		Guid guidService = new Guid("0002DF05-0000-0000-C000-000000000046");
		Guid riid = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");
		try
		{
			// The two ids ask the document for a dispatch object. Its public Silent property is
			// set to true by late binding, and a null result is skipped.
			oleServiceProvider.QueryService(ref guidService, ref riid, out var ppvObject);
			ppvObject?.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null, ppvObject, new object[1] { true });
		}
		catch (Exception ex)
		{
			LogFactory.Instance.GetLogger<TechSupportView>().Error("Couldn't switch browser to silent mode.", ex);
		}
	}
}
