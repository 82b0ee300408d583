/*
 * Base class for printer drivers that turns parsed markup tags into raw printer bytes appended to
 * a layout context's buffer, and reports the size each element takes. ProcessElement routes each
 * tag by name to a per-kind handler. For text, barcode and QR tags it first switches the printer
 * code page through SetCharacterSet, but only when output is produced; with calculateOnly it only
 * measures. The virtual handlers here return empty metrics, and derived drivers override them and
 * can call the static ESC/POS helpers, which cache metrics in context.Cache before writing bytes.
 * InitPrintParams assigns the settings that SetCharacterSet and the bell and pulse writers read,
 * so it has to run before any printing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using log4net;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Common.Agent.Drivers.PrinterDrivers;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Text;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	public abstract partial class PrinterDriver : AgentDriver, IByteStreamDriver
	{
		[Transient]
		private static readonly LogWrapper LogWrapper = new LogWrapper( typeof( PrinterDriver ) );

		/// <summary>
		/// Выравнивание - имя тега и ESC/POS корректные значения.
		/// </summary>
		[Transient]
		public static Dictionary<string, byte> AlignsEsc012 = new Dictionary<string, byte>
		{
			{ TagAttributes.LEFT, 0 },
			{ TagAttributes.CENTER, 1 },
			{ TagAttributes.RIGHT, 2 },
		};

		/// <summary>
		/// Карта значение атрибута correction тега qrcode -> Уровень коррекции ошибок в ESC/POS.
		/// </summary>
		[Transient]
		public static Dictionary<string, char> CorrectionMap0123 = new Dictionary<string, char>
		{
			{ TagAttributes.LOW, '0' },
			{ TagAttributes.MEDIUM, '1' },
			{ TagAttributes.HIGH, '2' },
			{ TagAttributes.ULTRA, '3' },
		};

		/// <summary>
		/// Карта значение атрибута correction тега qrcode -> Уровень коррекции ошибок в ESC/POS.
		/// </summary>
		[Transient]
		public static Dictionary<string, char> CorrectionMapLMQH = new Dictionary<string, char>
		{
			{ TagAttributes.LOW, 'L' },
			{ TagAttributes.MEDIUM, 'M' },
			{ TagAttributes.HIGH, 'Q' },
			{ TagAttributes.ULTRA, 'H' },
		};

		// ReSharper disable once ConvertFieldToReadonlyProperty
		[Transient]
		public static readonly Dictionary<string, string> EmptyCodePageMapping = new Dictionary<string, string>();

		[Transient]
		public static readonly Dictionary<string, string> Utf16CodePageMapping = new Dictionary<string, string>
		{
			{ "1200", "" },
			{ "1201", "" },
		};

		public abstract string Name { get; }
		public abstract string Description { get; }
		public abstract string AgentModel { get; }

		public virtual AgentDriverType DriverType => AgentDriverType.Agent;
		public virtual bool IsObsolete => false;

		[Transient]
		protected static ILog Log => LogWrapper.Log;

		[Transient]
		public IPrinterPageSettings PageSettings { get; protected set; }

		[Transient]
		public IPrinterRawCommandSettings RawCommandSettings { get; protected set; }

		[Transient]
		public IPrinterBufferSettings PrinterBufferSettings { get; protected set; }

		/// <summary>
		/// Passed to ParseBarcodeElement in ProcessElement; derived drivers may replace the 0.3
		/// default.
		/// </summary>
		[Transient]
		protected virtual double BarcodeHeightRatio { get; set; } = DefaultBarcodeHeightRatio;

		/// <summary>
		/// Recomputed from PageSettings on every access, so it follows any later change to the page
		/// settings.
		/// </summary>
		[Transient]
		protected (int Width, int? Height) ContentAreaSize => PrinterDriverHelper.CalculateContentAreaSize( PageSettings );

		/// <summary>
		/// Resolved from the container on each access; the test document builders and the static
		/// barcode and QR helpers return empty output when it resolves to null.
		/// </summary>
		private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();

		[Transient]
		private const double DefaultBarcodeHeightRatio = 0.3;

		/// <summary>
		/// Height of the test rectangle when the effective height is unknown; for encodings other
		/// than ESC_POS_IMAGE it is also the upper bound.
		/// </summary>
		[Transient]
		private const int DefaultTestRectangleHeight = 200;

		[Transient]
		protected const int DefaultLogoHeight = 100;

		/// <summary>
		/// Backing values for the virtual Font0Width, Font1Width and Font2Width properties; derived
		/// drivers set them.
		/// </summary>
		[Transient]
		protected int font0Width;
		[Transient]
		protected int font1Width;
		[Transient]
		protected int font2Width;

		[Transient]
		public virtual Dictionary<string, ElementMetrics> FontsSizes => null;

		public virtual PrinterSupportedRawCommands GetSupportedRawCommands() => null;

		public virtual IPrinterBufferSettings GetDefaultPrinterBufferSettings()
		{
			return new PrinterBufferSettings();
		}

		/// <summary>
		/// Установить параметры печати.
		/// </summary>
		/// <param name="settings">Параметры устройства.</param>
		/// <param name="baseWidth">Ширина печати?</param>
		public virtual void InitPrintParams( DeviceSettings settings, int? baseWidth )
		{
			// Falls back to defaults based on the installed UI culture and its OEM code page. If
			// the settings object is not a PortWriterDriverSettings, the as-cast passes null.
			PrinterSettings printerSettings = this.GetPrinterSettingsOrDefault(
				settings as PortWriterDriverSettings,
				CultureInfo.InstalledUICulture,
				CultureInfo.InstalledUICulture.TextInfo.OEMCodePage );

			// The as-casts leave a property null when the stored object is of another
			// implementation type.
			PageSettings = printerSettings.PageSettings as PrinterPageSettings;
			RawCommandSettings = printerSettings.RawCommandSettings as PrinterRawCommandSettings;
			PrinterBufferSettings = printerSettings.PrinterBufferSettings as PrinterBufferSettings;
		}

		public abstract IPrinterPageSettings GetDefaultPageSettings();

		/// <summary>
		/// Returns the element's metrics for layout. Page cut and pulse are written only when
		/// calculateOnly is false, and they always report empty metrics, as any unrecognised tag
		/// does.
		/// </summary>
		public ElementMetrics ProcessElement( IPrintingLayoutContext context, System.Xml.Linq.XElement element, bool calculateOnly )
		{
			string tagName = element.Name.LocalName;

			if( tagName == TagFont.F0.Name || tagName == TagFont.F1.Name || tagName == TagFont.F2.Name )
			{
				// Substitution is based on the code page the context holds before this element,
				// because SetCharacterSet runs after parsing.
				var textElement = element.ParseTextElement( text => ReplaceUnsupportedChars( context, text ) );

				if( !calculateOnly )
				{
					// The code page command is written ahead of the text bytes so that they are
					// printed in the chosen code page.
					SetCharacterSet( context, textElement.Text );
				}

				return ProcessText( context, textElement, calculateOnly );
			}
			else if( tagName == TagBarCode.Instance.Name )
			{
				// The ratio is handed to the parser along with the barcode tag.
				var barcodeElement = element.ParseBarcodeElement( BarcodeHeightRatio );

				if( !calculateOnly )
				{
					SetCharacterSet( context, barcodeElement.Barcode );
				}

				return ProcessBarcode( context, barcodeElement, calculateOnly );
			}
			else if( tagName == TagQRCode.Instance.Name )
			{
				var qrCodeElement = element.ParseQrCodeElement();

				if( !calculateOnly )
				{
					SetCharacterSet( context, qrCodeElement.QrCode );
				}

				return ProcessQrCode( context, qrCodeElement, calculateOnly );
			}
			else if( tagName == TagLogo.Instance.Name )
			{
				return ProcessLogo( context, element.ParseLogoElement(), calculateOnly );
			}
			else if( tagName == TagImage.Instance.Name )
			{
				return ProcessImage( context, element.ParseImageElement(), calculateOnly );
			}
			else
			{
				if( tagName == TagPagecut.Instance.Name )
				{
					if( !calculateOnly )
					{
						ProcessPagecut( context );
					}
				}
				else if( tagName == TagPulse.Instance.Name )
				{
					if( !calculateOnly )
					{
						ProcessPulse( context );
					}
				}
			}

			// Reached by page cut, pulse and unknown tags; none of them takes layout space.
			return ElementMetrics.Empty;
		}

		public abstract void StartDocument( IPrintingLayoutContext context );

		/// <summary>
		/// Writes the bell only when the configured hex string parses into at least one byte;
		/// otherwise the buffer is left unchanged.
		/// </summary>
		public virtual void ProcessBell( IPrintingLayoutContext context, IPrinterRawCommandSettings rawCommandSettings )
		{
			if( TryParseHexStringToByteArray( rawCommandSettings?.Bell, out var bellBytes ) && bellBytes.Any() )
			{
				WriteRawCommand( context, bellBytes );
			}
		}

		public abstract void ProcessPagecut( IPrintingLayoutContext context );

		public abstract ElementMetrics ProcessFeedLines( IPrintingLayoutContext context, int linesCount, bool calculateOnly );

		/// <summary>
		/// Returns the whole buffer as a single chunk; an override can split it into several
		/// writes.
		/// </summary>
		public virtual IEnumerable<IList<byte>> EndDocument( IPrintingLayoutContext context )
		{
			yield return context.Buffer;
		}

		protected virtual ElementMetrics ProcessText( IPrintingLayoutContext context, TextElement textElement, bool calculateOnly )
		{
			return ElementMetrics.Empty;
		}

		protected virtual ElementMetrics ProcessBarcode( IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly )
		{
			return ElementMetrics.Empty;
		}

		protected virtual ElementMetrics ProcessQrCode( IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly )
		{
			return ElementMetrics.Empty;
		}

		protected virtual ElementMetrics ProcessLogo( IPrintingLayoutContext context, LogoElement logoElement, bool calculateOnly )
		{
			return ElementMetrics.Empty;
		}

		protected virtual ElementMetrics ProcessImage( IPrintingLayoutContext context, ImageElement imageElement, bool calculateOnly )
		{
			return ElementMetrics.Empty;
		}

		public virtual void ProcessBell( IPrintingLayoutContext context )
		{
			TryWriteHexString( context, RawCommandSettings?.Bell );
		}

		public virtual void ProcessPulse( IPrintingLayoutContext context )
		{
			TryWriteHexString( context, RawCommandSettings?.Pulse );
		}

		[Transient]
		public abstract MarkupEncodingType MarkupEncodingType { get; }

		public virtual void WriteRawCommand( IPrintingLayoutContext context, byte[] data )
		{
			context.Buffer.AddRange( data );
		}

		/// <summary>
		/// Builds a one-page test print of a labeled rectangle as raw bytes. The result is empty
		/// when no image helper is available, when the effective width is missing or below 1, or
		/// when the image step writes nothing.
		/// </summary>
		public virtual IEnumerable<IList<byte>> GetTestDocumentAsByteStream( int testKind )
		{
			if( ImageHelper == null )
			{
				return Array.Empty<IList<byte>>();
			}

			if( EffectiveWidthInDots is < 1 or null )
			{
				return Array.Empty<IList<byte>>();
			}

			var context = new PrintingLayoutContext();
			StartDocument( context );
			// Buffer length after the document header; it is used below to detect whether the
			// image produced any bytes.
			var count = context.Buffer.Count;

			// Height choice: no effective height gives 200. ESC_POS_IMAGE uses the full effective
			// height, for example 600. Other encodings take min(600, 200) = 200, or min(150, 200)
			// = 150.
			var imageElement = ImageHelper.CreateLabeledRectangleImageElement(
				EffectiveWidthInDots.GetValueOrDefault(),
				EffectiveHeightInDots == null ? DefaultTestRectangleHeight :
					MarkupEncodingType == MarkupEncodingType.ESC_POS_IMAGE ? EffectiveHeightInDots.Value :
					Math.Min( EffectiveHeightInDots.Value, DefaultTestRectangleHeight ),
				EffectiveMarginTopInDots ?? 0 );

			ProcessImage( context, imageElement, false );
			// The base ProcessImage writes nothing, so a driver without image support gets an
			// empty result instead of a header followed by a bare cut.
			if( context.Buffer.Count <= count )
			{
				return Array.Empty<IList<byte>>();
			}

			// The cut follows the image, and EndDocument then packages the buffer.
			ProcessPagecut( context );
			return EndDocument( context );
		}

		/// <summary>
		/// Markup counterpart of GetTestDocumentAsByteStream that uses the same size rules. It
		/// returns a doc element holding the image and a page cut, or a "nodoc" element when the
		/// test cannot be built.
		/// </summary>
		public System.Xml.Linq.XElement GetTestDocumentAsXElement( int testKind )
		{
			if( ImageHelper == null )
			{
				return new System.Xml.Linq.XElement( "nodoc" );
			}

			if( EffectiveWidthInDots is < 1 or null )
			{
				return new System.Xml.Linq.XElement( "nodoc" );
			}

			var imageHeight = EffectiveHeightInDots == null ? DefaultTestRectangleHeight :
				MarkupEncodingType == MarkupEncodingType.ESC_POS_IMAGE ? EffectiveHeightInDots.Value :
				Math.Min( EffectiveHeightInDots.Value, DefaultTestRectangleHeight );

			// Картинка с прямоугольником
			var imageElement = ImageHelper.CreateLabeledRectangleImageElement(
				EffectiveWidthInDots.Value,
				imageHeight,
				EffectiveMarginTopInDots ?? 0 );

			return new System.Xml.Linq.XElement( TagDoc.Instance.Name
				, imageElement.ToXElement()
				, new System.Xml.Linq.XElement( TagPagecut.Instance.Name )
			);
		}

		/// <summary>
		/// A non-breaking space always becomes a plain space. For code pages 852 and 866, a few
		/// letters are also replaced with visually close ones that those code pages can print. Any
		/// other code page only gets the space replacement.
		/// </summary>
		public virtual string ReplaceUnsupportedChars( IPrintingLayoutContext context, string source )
		{
			var result = source.Replace( '\u00a0', ' ' );

			result = context.CodePageName switch
			{
				// дополнительные подстановки для корректной печати на kpps
				"852" => result.Replace( 'Ə', 'Ä' ).Replace( 'ə', 'ä' ),
				//DOS Cyrillic
				"866" => result.Replace( 'І', 'I' ).Replace( 'і', 'i' ).Replace( 'Ґ', 'Г' ).Replace( 'ґ', 'г' ),
				_ => result,
			};

			return result;
		}

		/// <summary>
		/// Parses space-separated hex byte tokens. For example, "1B 74 11" gives { 0x1B, 0x74, 0x11
		/// }. A null or empty string, a token that is not hex, a value above FF, a "0x" prefix, or
		/// an empty token from a doubled space fails the whole parse and leaves result null.
		/// </summary>
		public bool TryParseHexStringToByteArray( string hexString, out byte[] result )
		{
			if( hexString.IsNullOrEmpty() )
			{
				result = null;
				return false;
			}

			string[] hexValueArray = hexString.Split( new[] { ' ' } );
			result = new byte[ hexValueArray.Length ];

			for( var i = 0; i < hexValueArray.Length; i++ )
			{
				if( !byte.TryParse( hexValueArray[ i ], System.Globalization.NumberStyles.HexNumber, null, out result[ i ] ) )
				{
					result = null;
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Silently writes nothing when the string is missing or does not parse.
		/// </summary>
		public void TryWriteHexString( IPrintingLayoutContext context, string hexString )
		{
			if( !TryParseHexStringToByteArray( hexString, out var data ) )
			{
				return;
			}

			WriteRawCommand( context, data );
		}

		public abstract int? EffectiveWidthInDots { get; }

		public abstract int? EffectiveHeightInDots { get; }

		public abstract int? EffectiveMarginTopInDots { get; }

		public abstract int? EffectiveDpi { get; }

		public virtual int Font0Width => font0Width;

		public virtual int Font1Width => font1Width;

		public virtual int Font2Width => font2Width;

		public virtual bool CanPrint => true;

		public virtual bool CanUseFontSizes => true;

		public abstract bool CanPrintBarcode { get; }

		public abstract bool CanPrintQrCode { get; }

		public abstract bool CanPrintLogo { get; }

		public abstract bool CanPrintImage { get; }

		/// <summary>
		/// Получение команды на вывод логотипа.
		/// </summary>
		/// <param name="supportedCommands">Данные по доступным командам и/или параметрам.</param>
		/// <param name="esc">Команда, установленная в базе данных.</param>
		/// <param name="useCustomValue">Использовать пользовательское значение, если команды нет в списке.</param>
		/// <returns>Команда, которая будет использоваться при печати, и название команды, а также флаг, что это пользовательское значение.</returns>
		public static (string Esc, string Caption, bool IsCustom) GetRawCommandOrDefault(
			List<PrinterRawCommandOption> supportedCommands,
			string esc,
			bool useCustomValue )
		{
			// With a null list there is no match. An empty esc selects the option marked
			// IsDefault; otherwise the option whose Esc equals esc exactly. SingleOrDefault throws
			// when more than one option matches, for example two defaults.
			var escAndCaption = supportedCommands != null
				? string.IsNullOrEmpty( esc )
					? supportedCommands.SingleOrDefault( c => c.IsDefault )
					: supportedCommands.SingleOrDefault( c => c.Esc == esc )
				: null;

			// A match with a null Esc counts as no match. For example, an esc not in the list
			// gives (esc, CustomValue caption, true) when useCustomValue is set, and (esc, null,
			// false) otherwise; a match gives the option's own Esc and Caption.
			return escAndCaption?.Esc == null
				? useCustomValue
					? ( esc, Resources.CustomValue, true )
					: ( esc, null, false )
				: ( escAndCaption.Esc, escAndCaption.Caption, false );
		}

		/// <summary>
		/// Получение команды на вывод логотипа по параметру caption.
		/// </summary>
		/// <param name="supportedCommands">Данные по доступным командам и/или параметрам.</param>
		/// <param name="caption">Имя команды.</param>
		/// <param name="useCustomValue">Использовать пользовательское значение, если команды нет в списке.</param>
		/// <returns>Команда, которая будет использоваться при печати, и название команды, а также флаг, что это пользовательское значение.</returns>
		public static (string Esc, string Caption, bool IsCustom) GetRawCommandByCaption(
			List<PrinterRawCommandOption> supportedCommands,
			string caption,
			bool useCustomValue)
		{
			// The localized custom-value caption has no command of its own, so only the custom
			// flag is returned.
			if( caption == Resources.CustomValue )
			{
				return ( null, caption, true );
			}

			// Unlike GetRawCommandOrDefault, this expects a non-null list. Duplicate captions make
			// SingleOrDefault throw.
			var escAndCaption = supportedCommands.SingleOrDefault( c => c.Caption == caption );

			return ( escAndCaption?.Esc, escAndCaption?.Caption, false );
		}

		/// <summary>
		/// Получение команды выбора кодировки из значений по-умолчанию.
		/// </summary>
		/// <param name="codePage">Кодировка.</param>
		/// <returns>Команда кодировки.</returns>
		public string GetCharsetCommand( string codePage )
		{
			// Reads the current settings' mapping. A missing settings object, mapping, entry or
			// command all yield an empty string, and the first entry wins when a code page
			// repeats.
			return RawCommandSettings
				?.CodePageCommandMapping
				?.FirstOrDefault( item => item.CodePage == codePage )
				?.Command
				?? string.Empty;
		}

		/// <summary>
		/// Получение команды выбора кодировки из списка по-умолчанию.
		/// </summary>
		/// <param name="codePage">Кодировка.</param>
		/// <returns>Команда кодировки.</returns>
		public string GetDefaultCharsetCommand( string codePage )
		{
			// Looks up the driver's built-in mapping instead of the configured one, and returns an
			// empty string when the mapping or key is missing.
			return DefaultCodePageCommandMapping != null && DefaultCodePageCommandMapping.TryGetValue( codePage, out var charset )
				? charset
				: string.Empty;
		}

		[Transient]
		public abstract Dictionary<string, string> DefaultCodePageCommandMapping { get; }

		/// <summary>
		/// Chooses, among the configured code pages, the one that fits the text best, and switches
		/// the printer only when it differs from the context's current one. For example, if the
		/// context is on "866" and the text needs "852", the 852 command bytes are written and the
		/// context records "852"; the next element in 852 writes nothing.
		/// </summary>
		private void SetCharacterSet( IPrintingLayoutContext context, string text )
		{
			var codePageKeys = RawCommandSettings.CodePageCommandMapping.Select( item => item.CodePage );
			var codePageKey = EncodingsManager.GetOptimalCodePageName( codePageKeys, text );

			if( codePageKey != context.CodePageName )
			{
				var codePageCommand = RawCommandSettings.CodePageCommandMapping.FirstOrDefault( item => item.CodePage == codePageKey );
				if( codePageCommand != null && TryParseHexStringToByteArray( codePageCommand.Command, out var commandArray ) && commandArray.Any() )
				{
					WriteRawCommand( context, commandArray );
				}

				// The new code page is recorded even when no command bytes were written, so later
				// elements do not retry the switch.
				context.SetCodePageName( codePageKey );
			}
		}

		/// <summary>
		/// fontsEsc and fontSizes must both contain the element's FontId, because the indexers
		/// throw on a missing key. Metrics come from the context cache, which is filled from
		/// fontSizes only if it is still unset.
		/// </summary>
		protected static ElementMetrics ProcessText( IPrintingLayoutContext context, TextElement textElement, Dictionary<string, byte[]> fontsEsc,
			Dictionary<string, ElementMetrics> fontSizes, FontAttributesEsc fontAttributesEsc, bool calculateOnly )
		{
			byte[] fontEsc = fontsEsc[ textElement.FontId ];

			if( !context.Cache.IsSet )
			{
				context.Cache.Set( fontSizes[ textElement.FontId ] );
			}

			var elementMetrics = context.Cache.Metrics;
			if( !calculateOnly )
			{
				// Byte order: font select, then the attribute set sequences, the encoded text, the
				// cancel sequences in the same order, and a line feed. An attribute whose sequence
				// is null is skipped.
				context.Buffer.AddRange( fontEsc );

				if( textElement.IsBold && fontAttributesEsc.BoldSet != null )
				{
					context.Buffer.AddRange( fontAttributesEsc.BoldSet );
				}
				if( textElement.IsReverse && fontAttributesEsc.ReverseSet != null )
				{
					context.Buffer.AddRange( fontAttributesEsc.ReverseSet );
				}
				if( textElement.IsUnderline && fontAttributesEsc.UnderlineSet != null )
				{
					context.Buffer.AddRange( fontAttributesEsc.UnderlineSet );
				}

				// Encoded with the context's current encoding, which SetCharacterSet may have
				// switched just before this call.
				context.Buffer.AddRange( context.Encoding.GetBytes( textElement.Text ) );

				if( textElement.IsBold && fontAttributesEsc.BoldCancel != null )
				{
					context.Buffer.AddRange( fontAttributesEsc.BoldCancel );
				}
				if( textElement.IsReverse && fontAttributesEsc.ReverseCancel != null )
				{
					context.Buffer.AddRange( fontAttributesEsc.ReverseCancel );
				}
				if( textElement.IsUnderline && fontAttributesEsc.UnderlineCancel != null )
				{
					context.Buffer.AddRange( fontAttributesEsc.UnderlineCancel );
				}

				context.Buffer.Add( ESC_POS.LINE_FEED );
			}

			return elementMetrics;
		}		

		/// <summary>
		/// Writes an ESC/POS barcode. The align value must be left, center or right, or the
		/// AlignsEsc012 indexer throws. font0Esc and barcodeEndEsc are optional, but
		/// barcodeBeginEsc is always written.
		/// </summary>
		public static ElementMetrics ProcessBarcode( IPrintingLayoutContext context, BarcodeElement barcodeElement,
			byte[] font0Esc, byte font0Height,
			byte[] barcodeBeginEsc, byte[] barcodeEndEsc, bool calculateOnly )
		{
			if( ImageHelper == null )
			{
				return ElementMetrics.Empty;
			}

			var alignEsc = AlignsEsc012[ barcodeElement.Align ];
			// GS H 2 prints the human-readable digits below the bars, and 0 turns them off.
			var hriBarcodeEsc = barcodeElement.IsHri ? ( byte )0x02 : ( byte )0x00;

			if( !context.Cache.IsSet )
			{
				// Module width 3 matches the GS w 3 written below.
				var metrics = ImageHelper.CalcEan13BarcodeSize( barcodeElement, 3 );
				// With readable digits, the cached height includes one line of font 0. For
				// example, 80 bars plus 24 for font 0 gives 104.
				context.Cache.Set( barcodeElement.IsHri ? metrics.AddHeight( font0Height ) : metrics );
			}

			if( !calculateOnly )
			{
				if( font0Esc != null )
				{
					context.Buffer.AddRange( font0Esc );
				}

				// With readable digits, GS h gets the cached height minus font 0's height, 104 -
				// 24 = 80 in the example above, so the font line is not counted twice.
				context.Buffer.AddRange( new byte[]
				{
					ESC_POS.KEYWORD_ESC, ( byte )'a', alignEsc,
					// Barcode Height, ESC/POS doc: "h <= 255", ESC/POS myth: 162 by default
					ESC_POS.KEYWORD_GS, ( byte )'h', barcodeElement.IsHri ? ( byte )( context.Cache.Metrics.Height - font0Height ) : ( byte )context.Cache.Metrics.Height,
					ESC_POS.KEYWORD_GS, ( byte )'w', 0x03,
					ESC_POS.KEYWORD_GS, ( byte )'H', hriBarcodeEsc,
				} );
				context.Buffer.AddRange( barcodeBeginEsc );
				context.Buffer.AddRange( context.Encoding.GetBytes( barcodeElement.Barcode ) );
				if( barcodeEndEsc != null )
				{
					context.Buffer.AddRange( barcodeEndEsc );
				}
				// Alignment is reset to left after a centered or right-aligned code, so the
				// elements that follow start at the left.
				if( barcodeElement.Align != TagAttributes.LEFT )
				{
					context.Buffer.AddRange( new byte[] { ESC_POS.KEYWORD_ESC, ( byte )'a', AlignsEsc012[ TagAttributes.LEFT ] } );
				}
				context.Buffer.Add( ESC_POS.LINE_FEED );
			}

			return context.Cache.Metrics;
		}

		/// <summary>
		/// Empty data writes nothing. Newline bytes are added only when data does not already end
		/// with them. For example, { 1B 40 0A } with newline { 0A } gets nothing extra, and data
		/// shorter than the newline always gets it.
		/// </summary>
		protected static void WriteRawCommandWithNewLine( IPrintingLayoutContext context, byte[] data, byte[] newlineBytes )
		{
			if( data.Length == 0 )
			{
				return;
			}

			context.Buffer.AddRange( data );
			if( ( data.Length >= newlineBytes.Length && data.AsSpan( data.Length - newlineBytes.Length, newlineBytes.Length ).SequenceEqual( newlineBytes ) ) == false )
			{
				context.Buffer.AddRange( newlineBytes );
			}
		}

		/// <summary>
		/// Writes an ESC/POS QR code. An unknown size falls back to the NORMAL entry, and an
		/// ArgumentOutOfRangeException is thrown only when that entry is also missing.
		/// </summary>
		public static ElementMetrics ProcessQrCode( IPrintingLayoutContext context, QrCodeElement qrCodeElement,
			Dictionary<string, byte> moduleSizeMap, Dictionary<string, char> correctionMap, bool calculateOnly )
		{
			if( ImageHelper == null )
			{
				return ElementMetrics.Empty;
			}

			if( !moduleSizeMap.TryGetValue( qrCodeElement.Size, out var moduleSizeEsc )
				&& !moduleSizeMap.TryGetValue( TagAttributes.NORMAL, out moduleSizeEsc )
			)
			{
				throw new ArgumentOutOfRangeException( nameof( qrCodeElement ) );
			}

			if( !context.Cache.IsSet )
			{
				// The module size taken from the map also drives the size calculation, so the
				// measured and printed sizes agree.
				var metrics = ImageHelper.CalcQrCodeSize( qrCodeElement, moduleSizeEsc );
				context.Cache.Set( metrics );

			}

			if( !calculateOnly )
			{
				// The correction level is resolved only when writing, and it falls back to MEDIUM
				// in the same way as the size.
				if( !correctionMap.TryGetValue( qrCodeElement.Correction, out var correctionEsc )
					&& !correctionMap.TryGetValue( TagAttributes.MEDIUM, out correctionEsc )
				)
				{
					throw new ArgumentOutOfRangeException( nameof( qrCodeElement ) );
				}

				// Параметр Pl |*|  ESC/POS Myth
				var codeLength = qrCodeElement.QrCode.Length + 3;
				// The store command's length counts the data plus the three bytes 31 'P' 30, split
				// into low and high bytes. For example, 20 characters give 23, so pL is 23 and pH
				// is 0. 300 characters give 303, so pL is 47 and pH is 1.
				var pL = ( byte )codeLength;
				var pH = ( byte )( codeLength >> 8 );

				// Sequence: alignment, then model selection, module size and correction level,
				// followed by the store header whose data comes right after.
				context.Buffer.AddRange( new byte[]
				{
					ESC_POS.KEYWORD_ESC, ( byte )'a', AlignsEsc012[ qrCodeElement.Align ],
					// Select the model ESC/POS Myth
					ESC_POS.KEYWORD_GS, (byte)'(', (byte)'k',
					0x04, 0x00, 0x31, (byte)'A', 0x32, 0x00,
					// Set the size of module ESC/POS Myth
					ESC_POS.KEYWORD_GS, (byte)'(', (byte)'k',
					0x03, 0x00, 0x31, (byte)'C', moduleSizeEsc,
					// Select the error correction level ESC/POS Myth
					ESC_POS.KEYWORD_GS, (byte)'(', (byte)'k',
					0x03, 0x00, 0x31, (byte)'E', (byte)correctionEsc,
					// Store the QR Code data in the symbol storage area ESC/POS Myth
					ESC_POS.KEYWORD_GS, (byte)'(', (byte)'k',
					pL, pH, 0x31, (byte)'P', 0x30
				} );
				// The data must directly follow the store header, then the print command tells the
				// printer to output the stored symbol.
				context.Buffer.AddRange( context.Encoding.GetBytes( qrCodeElement.QrCode ) );
				// Print the QR Code data in the symbol storage area ESC/POS Myth
				context.Buffer.AddRange( new byte[] {
					ESC_POS.KEYWORD_GS, (byte)'(', (byte)'k',
					0x03, 0x00, 0x31, (byte)'Q', 0x30,
				} );

				if( qrCodeElement.Align != TagAttributes.LEFT )
				{
					context.Buffer.AddRange( new byte[] { ESC_POS.KEYWORD_ESC, ( byte )'a', AlignsEsc012[ TagAttributes.LEFT ] } );
				}
				context.Buffer.Add( ESC_POS.LINE_FEED );
			}

			// Cached metrics are returned whether or not bytes were written, so measuring and
			// printing report the same size.
			return context.Cache.Metrics;
		}
	}
}
