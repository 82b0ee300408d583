/*
 * Printer driver capabilities for one device: widths of three fonts, nullable page size and DPI
 * where a value may be absent, fixed margins, and flags for what the printer can print.
 */
using System;
using Brarovo.Data.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Device
{
	public interface IPrinterDriverParameters : IFrontEntity
	{
		Guid DeviceId { get; }
		int Font0Width { get; }
		int Font1Width { get; }
		int Font2Width { get; }

		int? PageWidth { get; }
		int? PageHeight { get; }
		int MarginLeft { get; }
		int MarginRight { get; }
		int MarginTop { get; }
		int MarginBottom { get; }
		int? Dpi { get; }
		bool CanPrintBarCode { get; }
		bool CanPrintLogo { get; }
		bool CanPrintQRCode { get; }
		bool CanPrintImage { get; }
		bool CanUseFontSizes { get; }
	}
}
