/*
 * Keeps one map from resource key to a typed theme resource, serving brushes, font families, sizes
 * and grid lengths. ApplyTheme writes themes into the map in order: the built-in dark set first,
 * then the light overrides, then Themes.xml ancestors and the requested theme, so later entries
 * replace earlier ones. Entries stay source strings and are resolved on each read. A string that
 * is a key is followed as a reference, any other string is parsed, and '*', 'c' or 'r' sizes are
 * scaled from the main panel and rounded. Loading Themes.xml checks the schema, base chains and
 * reference cycles, and drops the whole file on any error. The static constructor applies the dark
 * set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Brarovo.Framework.Common;
using MediaBrush = System.Windows.Media.Brush;
using MediaFontFamily = System.Windows.Media.FontFamily;

namespace IxteMex.Common.Ui.Resources.Theme
{
    /// <summary>
    /// Менеджер цветовых тем.
    /// Поддерживает применение цветовых тем из файла Resources/Themes.xml.
    /// Xml-схема этого файла - AssemblyRoot/Resources/Theme/Themes.g2.xsd,
    /// обязательно должна быть задана как результат компиляции проекта (Embedded resource).
    /// Также поддерживается масштабирование размеров для любого разрешения.
    /// </summary>
    public static class ThemeManager
    {
        /// <summary>
        /// Turns a color string such as "#FF26AF96" or a named color such as "SteelBlue" into a
        /// brush through the shared BrushConverter, or follows a reference to another brush key.
        /// The parsed brush is kept in the instance. Every read of the same key returns the same
        /// brush object until ApplyResource replaces the instance with a new one, which happens
        /// when a theme sets that key again.
        /// </summary>
        private sealed class BrushResource : TypedThemeResource<MediaBrush>
        {
            /// <summary>
            /// Stays null until the first literal read. If conversion does not yield a brush it
            /// stays null, and the next read converts the string again instead of reusing a result.
            /// </summary>
            private MediaBrush brush;

            public BrushResource(string source)
                : base(source)
            {
            }

            /// <summary>
            /// The value passed here is the resource's own source string. GetTypedValue hands it
            /// over only when that string is not a key in the dictionary. Because of the 'as' cast,
            /// a converter result that is not a brush gives null rather than an
            /// InvalidCastException.
            /// </summary>
            protected override MediaBrush GetSpecifiedValue(string value)
            {
                return brush ?? (brush = Converter.ConvertFrom(value) as MediaBrush);
            }

            /// <summary>
            /// Only another brush key can be the target. Following it calls GetTypedValue on that
            /// resource, which may itself be a reference, so chains are resolved step by step. In
            /// the dark theme DeliveryStatus.Packed leads to DeliveryStatus.Unconfirmed and then to
            /// "#FFF9DF5F" in two steps. A font-family or size key as target throws
            /// ArgumentException. Themes loaded from Themes.xml that contain cyclic references are
            /// rejected by CheckRecursiveReference before they can reach this recursion.
            /// </summary>
            protected override MediaBrush GetReferencedValue(
                IThemeResource reference,
                IReadOnlyDictionary<string, IThemeResource> resources)
            {
                if (reference == null)
                {
                    throw new ArgumentNullException("reference");
                }

                if (resources == null)
                {
                    throw new ArgumentNullException(nameof(resources));
                }

                if (reference is BrushResource)
                {
                    var brushReference = reference as BrushResource;

                    return brushReference.GetTypedValue(resources);
                }

                throw new ArgumentException(
                    $"Unsupported referenced resource type '{reference}({reference.GetType().Name})'");
            }

            /// <summary>
            /// Shared by every brush resource. It is a static field of this nested class, so it is
            /// created before the first brush string is converted.
            /// </summary>
            private static readonly BrushConverter Converter = new BrushConverter();
        }

        /// <summary>
        /// Same pattern as BrushResource, for font families. A literal such as "Segoe UI Semilight"
        /// is converted once and cached, and a key is followed only when it names another
        /// font-family key. A family that fails IsValidFontFamily is still cached and returned; the
        /// check only writes a debug line. That line is written at most once per instance, because
        /// it sits inside the null test that guards the cache.
        /// </summary>
        private sealed class FontFamilyResource : TypedThemeResource<MediaFontFamily>
        {
            private MediaFontFamily fontFamily;

            public FontFamilyResource(string source)
                : base(source)
            {
            }

            protected override MediaFontFamily GetSpecifiedValue(string value)
            {
                if (fontFamily == null)
                {
                    // A direct cast, so a converter result of another type throws
                    // InvalidCastException instead of giving null as the brush path does.
                    fontFamily = (MediaFontFamily)Converter.ConvertFrom(value);
                    // The null test comes first and short-circuits, because IsValidFontFamily
                    // throws ArgumentNullException on null.
                    if (fontFamily == null || !IsValidFontFamily(fontFamily))
                    {
                        Log.Debug($"Invalid font family '{value}'");
                    }
                }

                // Returned even when the validity check failed. The only trace of a name that did
                // not pass is the debug log entry.
                return fontFamily;
            }

            protected override MediaFontFamily GetReferencedValue(
                IThemeResource reference,
                IReadOnlyDictionary<string, IThemeResource> resources)
            {
                if (reference == null)
                {
                    throw new ArgumentNullException("reference");
                }

                if (resources == null)
                {
                    throw new ArgumentNullException(nameof(resources));
                }

                // A reference to a brush or size key is refused with ArgumentException. For themes
                // in Themes.xml, CheckTheme rejects the same case at load time, within the keys of
                // the theme's own BasedOn chain.
                if (reference is FontFamilyResource)
                {
                    var brushReference = reference as FontFamilyResource;

                    return brushReference.GetTypedValue(resources);
                }

                throw new ArgumentException(
                    $"Unsupported referenced resource type '{reference}({reference.GetType().Name})'");
            }

            /// <summary>
            /// Passes when the family lists at least one name and its Source begins with every
            /// listed name. A family whose only name is "Segoe UI" passes with Source "Segoe UI
            /// Light" and fails with Source "Arial". A family with no names always fails.
            /// StartsWith is called without a StringComparison, so the comparison is
            /// culture-sensitive.
            /// </summary>
            private static bool IsValidFontFamily(MediaFontFamily family)
            {
                if (family == null)
                {
                    throw new ArgumentNullException(nameof(family));
                }

                return family.FamilyNames.Any() && family.FamilyNames.All(p => family.Source.StartsWith(p.Value));
            }

            private static readonly FontFamilyConverter Converter = new FontFamilyConverter();
        }

        /// <summary>
        /// Produces a pixel GridLength from one of three literal forms. A string ending in 'c' is a
        /// multiple of GetColumnWidth, one ending in 'r' a multiple of GetRowHeight, and one
        /// starting with '*' a multiple of GetBaseUnit. The number and its kind are parsed once and
        /// cached, but the window is measured on every read, so the result follows the current
        /// window size. At the default 1024×768 layout "2.5c" gives 2.5 × 101.1 = 252.75, which
        /// rounds to 253.
        /// </summary>
        private sealed class GridSizeResource : TypedThemeResource<GridLength>
        {
            /// <summary>
            /// The unit that the parsed number is multiplied by. Inside this class the name Type
            /// refers to this enum, not to System.Type.
            /// </summary>
            private enum Type
            {
                Column = 0,
                Row,
                Size
            }

            /// <summary>
            /// Both caches stay null until the first literal read and are then fixed for this
            /// instance. A later theme application that sets the key builds a new instance, so new
            /// strings are parsed afresh.
            /// </summary>
            private double? value;

            private Type? type;

            public GridSizeResource(string source)
                : base(source)
            {
            }

            /// <summary>
            /// Traced for "0.5r": TrimStart finds no '*', TrimEnd strips the 'r' and leaves "0.5",
            /// which parses to 0.5. The last character is 'r', so the kind is Row. The result is
            /// then 0.5 times the current row height.
            /// </summary>
            protected override GridLength GetSpecifiedValue(string sourceValue)
            {
                if (sourceValue == null)
                {
                    throw new ArgumentNullException(nameof(sourceValue));
                }

                if (!value.HasValue)
                {
                    // The invariant culture keeps '.' as the decimal separator on every machine,
                    // so "0.25c" parses as 0.25 even where the locale writes 0,25. TrimStart
                    // removes every leading '*', and TrimEnd removes any run of trailing 'c' and
                    // 'r' characters.
                    value = double.Parse(
                        sourceValue.TrimStart(ScalableSymbol).TrimEnd(ColumnSymbol, RowSymbol),
                        CultureInfo.InvariantCulture);
                }

                // The checks run in this order: a leading '*' makes the kind Size even when the
                // string also ends in 'c' or 'r'. A plain number such as "12" has no marker, so it
                // throws ArgumentException here. By then the number has already been cached.
                if (!type.HasValue)
                {
                    if (sourceValue.FirstOrDefault() == ScalableSymbol)
                    {
                        type = Type.Size;
                    }
                    else if (sourceValue.LastOrDefault() == ColumnSymbol)
                    {
                        type = Type.Column;
                    }
                    else if (sourceValue.LastOrDefault() == RowSymbol)
                    {
                        type = Type.Row;
                    }
                    else
                    {
                        throw new ArgumentException("type");
                    }
                }

                double finalValue;
                switch (type)
                {
                    case Type.Column:
                        // Column: with a 1920 px panel, GetColumnWidth is (1920 − 13) / 10 =
                        // 190.7, so "1.0c" yields 190.7, which rounds to 191.
                        finalValue = value.Value * GetColumnWidth();
                        break;
                    case Type.Row:
                        // Row: at the fallback height GetRowHeight is (768 − 6) / 11 ≈ 69.27, so
                        // "0.15r" gives about 10.39, which rounds to 10.
                        finalValue = value.Value * GetRowHeight();
                        break;
                    case Type.Size:
                        // Size: "*4" with a 1080 px main panel gives 4 × 1080 / 768 = 5.625, which
                        // rounds to 6. When no usable main panel exists, the base unit is 1 and
                        // the result is 4.
                        finalValue = value.Value * GetBaseUnit();
                        break;
                    default:
                        throw new ArgumentException("type");
                }

                // Math.Round without a mode rounds halves to the even neighbour, so 22.5 becomes
                // 22 and 23.5 becomes 24. A GridLength built from a single number is a pixel
                // length, not a star or auto length.
                return new GridLength(Math.Round(finalValue));
            }

            /// <summary>
            /// Accepts a size key or a grid-size key. A size target is wrapped as pixels.
            /// KdsByProductsView.StatusColumn.Width refers to
            /// KitchenDisplay.ByProducts.Columns.Status ("*250"). With a 1080 px panel that is 250
            /// × 1.40625 = 351.5625, which rounds to 352, giving a 352 px column. A brush or
            /// font-family target throws ArgumentException.
            /// </summary>
            protected override GridLength GetReferencedValue(
                IThemeResource reference,
                IReadOnlyDictionary<string, IThemeResource> resources)
            {
                if (reference == null)
                {
                    throw new ArgumentNullException("reference");
                }

                if (resources == null)
                {
                    throw new ArgumentNullException(nameof(resources));
                }

                if (reference is SizeResource)
                {
                    var sizeReference = reference as SizeResource;

                    return new GridLength(sizeReference.GetTypedValue(resources));
                }

                if (reference is GridSizeResource)
                {
                    var gridSizeReference = reference as GridSizeResource;

                    return gridSizeReference.GetTypedValue(resources);
                }

                throw new ArgumentException(
                    $"Unsupported referenced resource type '{reference}({reference.GetType().Name})'");
            }
        }

        /// <summary>
        /// Yields a plain double for font sizes and other dimensions; ApplyResource turns both
        /// FontSize and Size entries into this class. A leading '*' multiplies the number by
        /// GetBaseUnit, and without it the number is used as given. A literal ending in 'c' or 'r'
        /// fails double.Parse here. A size can still take a grid length by referring to a grid-size
        /// key.
        /// </summary>
        private sealed class SizeResource : TypedThemeResource<double>
        {
            /// <summary>
            /// Parsed once per instance from the source string. The base unit is not cached; it is
            /// read again on every call.
            /// </summary>
            private bool? isScalable;

            private double? unit;

            public SizeResource(string source)
                : base(source)
            {
            }

            protected override double GetSpecifiedValue(string sourceValue)
            {
                if (sourceValue == null)
                {
                    throw new ArgumentNullException(nameof(sourceValue));
                }

                if (!isScalable.HasValue)
                {
                    // Indexing the first character is valid because the base constructor rejects
                    // empty strings.
                    isScalable = sourceValue[0] == ScalableSymbol;
                }

                if (!unit.HasValue)
                {
                    // TrimStart removes the '*' marker, and the rest must be an invariant-format
                    // number: "*13" gives 13 and "17" gives 17.
                    unit = double.Parse(sourceValue.TrimStart(ScalableSymbol), CultureInfo.InvariantCulture);
                }

                // Worked case: "*16" with a 1080 px panel is 16 × 1.40625 = 22.5, and Math.Round
                // turns that into 22 because halves go to the even value. "17" stays 17 at any
                // window size. Unscaled values are rounded as well, so "12.6" would give 13.
                return Math.Round((isScalable.Value ? unit.Value * GetBaseUnit() : unit.Value));
            }

            /// <summary>
            /// Grid.ColumnWidth resolves through this method. It refers to Grid.Column ("1.0c"),
            /// whose GridLength at the default width is 101 px, and .Value hands back 101. Size
            /// chains also pass here: OrderEditView.MenuGroup.FontSize refers to
            /// OrderEditView.MenuItem.FontSize, which refers to FontSize.Small ("*14").
            /// </summary>
            protected override double GetReferencedValue(
                IThemeResource reference,
                IReadOnlyDictionary<string, IThemeResource> resources)
            {
                if (reference == null)
                {
                    throw new ArgumentNullException("reference");
                }

                if (resources == null)
                {
                    throw new ArgumentNullException(nameof(resources));
                }

                if (reference is SizeResource)
                {
                    var sizeReference = reference as SizeResource;

                    return sizeReference.GetTypedValue(resources);
                }

                if (reference is GridSizeResource)
                {
                    var gridSizeReference = reference as GridSizeResource;

                    return gridSizeReference.GetTypedValue(resources).Value;
                }

                throw new ArgumentException(
                    $"Unsupported referenced resource type '{reference}({reference.GetType().Name})'");
            }
        }

        /// <summary>
        /// Holds the raw source string and decides on each read whether it is a reference or a
        /// literal. GetTypedValue first looks the string up as a key in the dictionary. Only when
        /// no key matches does it hand the string to the subclass parser. A key match always wins,
        /// so a literal equal to some key name is treated as a reference. Subclasses cache only
        /// their own parse result. Reference targets are looked up again on every read, so they
        /// follow later theme changes.
        /// </summary>
        private abstract class TypedThemeResource<T> : IThemeResource
        {
            private readonly string source;

            protected abstract T GetSpecifiedValue(string value);

            protected abstract T GetReferencedValue(
                IThemeResource reference,
                IReadOnlyDictionary<string, IThemeResource> resources);

            /// <summary>
            /// Null and empty strings both throw ArgumentNullException. A theme entry with an empty
            /// value therefore fails when ApplyResource stores it, not at its first read.
            /// </summary>
            protected TypedThemeResource(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException(nameof(value));
                }

                source = value;
            }

            /// <summary>
            /// Recursion depth equals the length of the reference chain. In the dark theme
            /// FooterItem.Warning.Foreground leads to FooterItem.Normal.Foreground, then to
            /// CommonForeground.White, then to "#FFFEFEFE". That takes three GetTypedValue calls,
            /// and only the last one parses.
            /// </summary>
            public T GetTypedValue(IReadOnlyDictionary<string, IThemeResource> resources)
            {
                if (resources == null)
                {
                    throw new ArgumentNullException(nameof(resources));
                }

                IThemeResource reference;
                if (!resources.TryGetValue(source, out reference))
                {
                    return GetSpecifiedValue(source);
                }

                return GetReferencedValue(reference, resources);
            }

            /// <summary>
            /// Non-generic entry point used by GetResource and GetResourceValue. A double or
            /// GridLength result is boxed here.
            /// </summary>
            public object GetValue(IReadOnlyDictionary<string, IThemeResource> resources)
            {
                return GetTypedValue(resources);
            }
        }

        /// <summary>
        /// Lets one dictionary hold resources of all four value types. Each call receives the whole
        /// dictionary, so references to other keys can be resolved.
        /// </summary>
        private interface IThemeResource
        {
            object GetValue(IReadOnlyDictionary<string, IThemeResource> resources);
        }

        /// <summary>The name of <see cref="DefaultDarkTheme"/>, the theme a new config names.</summary>
        public const string DefaultThemeName = "DefaultTheme.Dark";

        /// <summary>
        /// The built-in base set. ApplyTheme applies it first on every path, including when the
        /// light theme or a Themes.xml theme is requested.
        /// </summary>
        public static readonly Theme DefaultDarkTheme;

        /// <summary>
        /// Several of its entries are references, for example FooterItem.Normal.Foreground pointing
        /// to CommonForeground.Black. Brushes that refer to an overridden key change with it.
        /// FooterItem.Warning.Foreground is not listed in this theme, yet it refers to
        /// FooterItem.Normal.Foreground, so here it resolves to "#FF202020".
        /// </summary>
        public static readonly Theme DefaultLightTheme;

        /// <summary>
        /// Matched with EndsWith against the manifest resource names, so the namespace prefix that
        /// the build adds to the embedded file's name need not be known.
        /// </summary>
        private const string ThemeSchemaResourceName = "Themes.g2.xsd";

        /// <summary>
        /// Fixed once in the static constructor. LoadThemes reads this file again on every call, so
        /// edits to it take effect at the next ApplyTheme with a file theme name.
        /// </summary>
        private static readonly string UiThemesPath;

        /// <summary>
        /// Assigned first in the static constructor because Apply, called at its end, writes to it.
        /// </summary>
        private static readonly log4net.ILog Log;

        /// <summary>
        /// The live key-to-resource map shared by every read. Apply only adds or replaces entries
        /// and nothing here removes any. A key set only by one file theme, and absent from the dark
        /// set, therefore stays after switching to a theme that does not define it.
        /// </summary>
        private static readonly Dictionary<string, IThemeResource> Resources;

        /// <summary>
        /// Runs before the first use of any ThemeManager member, so the dark set is already in
        /// Resources when a typed property is first read.
        /// </summary>
        static ThemeManager()
        {
            // Log and Resources are assigned before the theme objects are built and before the
            // final Apply, which uses both.
            Log = LogFactory.Instance.GetLogger(typeof(ThemeManager));
            Resources = new Dictionary<string, IThemeResource>();

            // An entry whose second argument is another key constant instead of a literal is a
            // reference, resolved through Resources at read time; Block.Normal.Foreground, for
            // example, takes CommonForeground.Black ("#FF202020"). The Size entries
            // Grid.ColumnWidth.* and Grid.RowHeight.* refer to grid sizes listed later in this
            // same list. That works because entries are resolved on read, not when they are
            // applied.
            DefaultDarkTheme = new Theme
            {
                Name = DefaultThemeName,
                Resources = new List<Resource>(293)
                {
                    new FontFamily(FontFamily_BoldKey, "Segoe UI Regular"),
                    new FontFamily(FontFamily_BolderKey, "Segoe UI SemiBold"),
                    new FontFamily(FontFamily_ExtraboldKey, "Segoe UI Bold"),
                    new FontFamily(FontFamily_KDS_DefaultKey, "Segoe UI"),
                    new FontFamily(FontFamily_MonospaceKey, "Courier New"),
                    new FontFamily(FontFamily_NormalKey, "Segoe UI Light"),
                    new FontFamily(FontFamily_SemiboldKey, "Segoe UI Semilight"),
                    new FontFamily(FontFamily_TableInSectionSchema_BoldKey, "Segoe UI Regular"),
                    new FontFamily(FontFamily_TableInSectionSchema_BolderKey, "Segoe UI SemiBold"),
                    new FontFamily(FontFamily_TableInSectionSchema_DefaultKey, "Segoe UI"),

                    new Brush(AdditionalOperationsView_CashAreaKey, "#FF26AF96"),
                    new Brush(AdditionalOperationsView_CustomersAreaKey, "#5181AC"),
                    new Brush(AdditionalOperationsView_DocumentsAreaKey, "#67A7D1"),
                    new Brush(AdditionalOperationsView_PersonalAreaKey, "#7D4E9D"),
                    new Brush(AdditionalOperationsView_PersonnelAreaKey, "#9678B3"),
                    new Brush(AdditionalOperationsView_PluginAreaKey, "CadetBlue"),
                    new Brush(AdditionalOperationsView_ServiceAreaKey, "#36A282"),
                    new Brush(AdditionalOperationsView_SystemAreaKey, "SteelBlue"),
                    new Brush(AlertsPopup_AlertsList_ForegroundKey, "#FF555555"),
                    new Brush(AttendancesView_Attendance_BackgroundKey, "#FF676767"),
                    new Brush(AttendancesView_AttendanceStatus_ClosedKey, "#FF9DD195"),
                    new Brush(AttendancesView_AttendanceStatus_EmptyKey, "#FFFEFEFE"),
                    new Brush(AttendancesView_AttendanceStatus_OpenedKey, "#FFF9F3D2"),
                    new Brush(Block_BorderKey, "#FFA2A2A2"),
                    new Brush(Block_Disabled_ForegroundKey, "#FFA2A2A2"),
                    new Brush(Block_Invalid_BackgroundKey, "#FFFBCECF"),
                    new Brush(Block_Normal_BackgroundKey, "#FFFEFEFE"),
                    new Brush(Block_Normal_ForegroundKey, CommonForeground_BlackKey),
                    new Brush(Block_Title_BackgroundKey, "#FFE8DED6"),
                    new Brush(Block_Warning_ForegroundKey, "#FF9B1D21"),
                    new Brush(Button_CheckedKey, "#FFDFE384"),
                    new Brush(Button_PressedKey, "#FFBFC15C"),
                    new Brush(CallButton_AcceptKey, "#FF006600"),
                    new Brush(CallButton_HangUpKey, "#FFF81414"),
                    new Brush(ComboEditView_StepButton_BackgroundKey, Footer_BackgroundKey),
                    new Brush(ComboView_DefaultButtonKey, "#FFEAEAEA"),
                    new Brush(CommonForeground_BlackKey, "#FF202020"),
                    new Brush(CommonForeground_WhiteKey, "#FFFEFEFE"),
                    new Brush(Compound_AddAllowed_BackgroundKey, "#FF3A9F49"),
                    new Brush(Compound_BackgroundKey, "#FF707070"),
                    new Brush(Compound_ReduceAmount_BackgroundKey, "#FFA2A2A2"),
                    new Brush(CompoundModifier_BackgroundKey, "#FFd3d3d3"),
                    new Brush(ConnectionStatus_OfflineKey, "#FFF81414"),
                    new Brush(ConnectionStatus_OnlineKey, "#FF006600"),
                    new Brush(CookedProduct_IsDeadKey, "#FFD64D4C"),
                    new Brush(CookedProduct_NormalKey, "#FF2A8638"),
                    new Brush(DeliveriesButton_Notification_ForegroundKey, LogoColor_RedKey),
                    new Brush(DeliveryStatus_CookingCompletedKey, DeliveryStatus_UnconfirmedKey),
                    new Brush(DeliveryStatus_CookingStartedKey, DeliveryStatus_WaitingTimeToCookKey),
                    new Brush(DeliveryStatus_DeliveryGoesToBaseKey, "#FF9DD195"),
                    new Brush(DeliveryStatus_DeliveryLatesToBaseKey, DeliveryStatus_DeliveryGoesToBaseKey),
                    new Brush(DeliveryStatus_OnWayGoesToClientKey, DeliveryStatus_WaitingTimeToCookKey),
                    new Brush(DeliveryStatus_OnWayLatesToClientKey, DeliveryStatus_WaitingTimeToCookKey),
                    new Brush(DeliveryStatus_PackedKey, DeliveryStatus_UnconfirmedKey),
                    new Brush(DeliveryStatus_PaidKey, DeliveryStatus_DeliveryGoesToBaseKey),
                    new Brush(DeliveryStatus_TimeToCookKey, "#FF70CEEB"),
                    new Brush(DeliveryStatus_TimeToCookExceededKey, DeliveryStatus_TimeToCookKey),
                    new Brush(DeliveryStatus_UnconfirmedKey, "#FFF9DF5F"),
                    new Brush(DeliveryStatus_WaitingKey, DeliveryStatus_UnconfirmedKey),
                    new Brush(DeliveryStatus_WaitingTimeToCookKey, "#FFEDEDED"),
                    new Brush(DeliveryStatus_WarningKey, "#FFD64D4C"),
                    new Brush(Footer_BackgroundKey, "#FF202020"),
                    new Brush(FooterItem_Checked_BackgroundKey, Button_CheckedKey),
                    new Brush(FooterItem_Disabled_BackgroundKey, Footer_BackgroundKey),
                    new Brush(FooterItem_Normal_ForegroundKey, CommonForeground_WhiteKey),
                    new Brush(FooterItem_Pressed_BackgroundKey, Button_PressedKey),
                    new Brush(FooterItem_Pressed_ForegroundKey, CommonForeground_BlackKey),
                    new Brush(FooterItem_Warning_BackgroundKey, "#FF9B1D21"),
                    new Brush(FooterItem_Warning_ForegroundKey, FooterItem_Normal_ForegroundKey),
                    new Brush(FrontStatus_ErrorKey, "#FFF81414"),
                    new Brush(FrontStatus_NormalKey, "#FF25DD25"),
                    new Brush(FrontStatus_WarnKey, "#FFFE9A23"),
                    new Brush(GlassPane_BackgroundKey, "#50FFFFFF"),
                    new Brush(GridAdorner_BackgroundKey, "#FFDADADC"),
                    new Brush(GridAdorner_Disabled_ForegroundKey, "#FFC8C8C8"),
                    new Brush(GridAdorner_ForegroundKey, "#FFA2A2A2"),
                    new Brush(Header_BackgroundKey, "#FFFEFEFE"),
                    new Brush(Header_ForegroundKey, "#FF3F4140"),
                    new Brush(HeaderItem_Disabled_BackgroundKey, Header_BackgroundKey),
                    new Brush(HeaderItem_Disabled_ForegroundKey, "#FFE9E9E9"),
                    new Brush(HeaderItem_Normal_BackgroundKey, Header_BackgroundKey),
                    new Brush(HeaderItem_Normal_ForegroundKey, Header_ForegroundKey),
                    new Brush(KitchenDisplay_AdjacentLabel_BackgroundKey, "#FFA2A2A2"),
                    new Brush(KitchenView_CheckBox_BackgroundKey, "#FF555555"),
                    new Brush(ListAdorner_BackgroundKey, "#FFE9E9E9"),
                    new Brush(ListAdorner_ForegroundKey, Block_Normal_ForegroundKey),
                    new Brush(ListItem_EvenKey, "#FFEDEDED"),
                    new Brush(ListItem_MultiSelectedKey, Button_PressedKey),
                    new Brush(ListItem_OddKey, "#FFFEFEFE"),
                    new Brush(ListItem_SelectedKey, Button_CheckedKey),
                    new Brush(LoginView_BackgroundKey, "#FFECEDEF"),
                    new Brush(LoginView_ForegroundKey, "#FFA2A2A2"),
                    new Brush(LoginView_Reserves_BackgroundKey, "#FFFEFEFE"),
                    new Brush(LoginView_ShutdownButton_ForegroundKey, "#B2FEFEFE"),
                    new Brush(LoginView_TapiCall_BackgroundKey, "#FFFEFEFE"),
                    new Brush(LoginView_TapiCall_ForegroundKey, "#FF202020"),
                    new Brush(LoginView_Top_BackgroundKey, "#FF3F4140"),
                    new Brush(LoginViewItem_BackgroundKey, "#B2202020"),
                    new Brush(LoginViewItem_ForegroundKey, "#FFFEFEFE"),
                    new Brush(LogoColor_RedKey, "#FFFF3333"),
                    new Brush(Message_Error_BackgroundKey, "#FFE57F7F"),
                    new Brush(Message_Notify_BackgroundKey, "#FFACD9BB"),
                    new Brush(Message_Warn_BackgroundKey, "#FFF2D9A2"),
                    new Brush(MessageBox_DefaultButton_ForegroundKey, Button_CheckedKey),
                    new Brush(Numpad_AdditionalButtons_BackgroundKey, "#FFE2E2E4"),
                    new Brush(Numpad_BackgroundKey, "#FF555555"),
                    new Brush(OrderEditView_CourseButton_BackgroundKey, "#FFC5178D"),
                    new Brush(OrderEditView_CourseButton_ForegroundKey, CommonForeground_WhiteKey),
                    new Brush(OrderEditView_CourseButton_Selected_ForegroundKey, OrderEditView_CourseButton_BackgroundKey),
                    new Brush(OrderItem_DeletedKey, "#FFA2A2A2"),
                    new Brush(PageItem_Checked_BackgroundKey, Button_CheckedKey),
                    new Brush(PageItem_Checked_ForegroundKey, PageItem_Normal_BackgroundKey),
                    new Brush(PageItem_Disabled_BackgroundKey, "#FFE9E9E9"),
                    new Brush(PageItem_Disabled_ForegroundKey, "#FF808080"),
                    new Brush(PageItem_Hint_ForegroundKey, "#FFDFE384"),
                    new Brush(PageItem_Normal_BackgroundKey, "#FF3F4140"),
                    new Brush(PageItem_Normal_Background_LightKey, "#FFE9E9E9"),
                    new Brush(PageItem_Normal_ForegroundKey, CommonForeground_WhiteKey),
                    new Brush(PageItem_Warning_BackgroundKey, "#FF9B1D21"),
                    new Brush(PageItem_Warning_ForegroundKey, "#FF9B1D21"),
                    new Brush(PageItem_Warning_Foreground_LightKey, Message_Error_BackgroundKey),
                    new Brush(PaymentPageView_AdditionalButtons_BackgroundKey, "#292929"),
                    new Brush(PaymentPageView_Block_BackgroundKey, "#FF41443E"),
                    new Brush(ReserveStatus_LateKey, "#FFD64D4C"),
                    new Brush(ReserveStatus_NearKey, "#FFF9DF5F"),
                    new Brush(ReserveStatus_NotNearKey, "#FF3A9F49"),
                    new Brush(ReserveStatus_TimeIsComingKey, "#FFDC9727"),
                    new Brush(Revenue_CompletedKey, "#FF2A8638"),
                    new Brush(Revenue_NotCompletedKey, "#FFD64D4C"),
                    new Brush(RideStatus_WarningKey, "#FFFFABAA"),
                    new Brush(ScrollButton_BackgroundKey, Footer_BackgroundKey),
                    new Brush(ScrollButton_ForegroundKey, CommonForeground_WhiteKey),
                    new Brush(SearchBlock_BorderKey, Button_CheckedKey),
                    new Brush(StockBatchesExpiration_Normal_BackgroundKey, "#FF25DD25"),
                    new Brush(StockBatchesExpiration_Warning_BackgroundKey, "#FFFE9A23"),
                    new Brush(StopList_Item_BackgroundKey, "#FFFF0000"),
                    new Brush(TableInSectionSchema_AlertIcon_BackgroundKey, "#DF5126"),
                    new Brush(TableInSectionSchema_CustomerName_BackgroundKey, "#FFFEFEFE"),
                    new Brush(TableStatus_BindedGuestKey, "#FFA2A2A2"),
                    new Brush(TableStatus_HasPrintedDishesKey, "#FF1B1B1B"),
                    new Brush(TableStatus_HasReadyDishesKey, "#FF3A9F49"),
                    new Brush(TableStatus_HasServedDishesKey, "#FFA0A0A0"),
                    new Brush(TableStatus_NewKey, "#FF266B9B"),
                    new Brush(TableStatus_OrderPrechequeKey, "#FF9B1D21"),
                    new Brush(TableStatus_Vacant_BorderKey, "#FFA2A2A2"),
                    new Brush(ThemeBrush_BackgroundKey, "#FF79919D"),
                    new Brush(ThemeBrush_ForegroundKey, "#FF266B9B"),
                    new Brush(ToggleButton_TurnOff_BackgroundKey, "#FFCCCCCC"),
                    new Brush(ToggleButton_TurnOn_BackgroundKey, "#FF4CAF50"),
                    new Brush(Window_BackgroundKey, "#FF3F4140"),
                    new Brush(Window_ForegroundKey, "#FFA2A2A2"),
                    new Brush(Сompound_AddForbidden_BackgroundKey, "#FFD64D4C"),

                    new FontSize(Button_FontSize_ExtraLargeKey, "*24"),
                    new FontSize(Button_FontSize_ExtraSmallKey, "*10"),
                    new FontSize(Button_FontSize_LargeKey, "*16"),
                    new FontSize(Button_FontSize_NormalKey, "*14"),
                    new FontSize(Button_FontSize_SmallKey, "*12"),
                    new FontSize(Button_IconSizeKey, "*25"),
                    new FontSize(Button_IconSize_LargeKey, "*35"),
                    new FontSize(DeliveriesListView_Item_FontSize_LargeKey, "*22"),
                    new FontSize(DeliveriesListView_Status_IconSizeKey, "*44"),
                    new FontSize(FontSize_ExtraExtraLargeKey, "*48"),
                    new FontSize(FontSize_ExtraExtraSmallKey, "*10"),
                    new FontSize(FontSize_ExtraLargeKey, "*36"),
                    new FontSize(FontSize_ExtraSmallKey, "*12"),
                    new FontSize(FontSize_LargeKey, "*30"),
                    new FontSize(FontSize_MediumKey, "*16"),
                    new FontSize(FontSize_MediumSmallKey, "*13"),
                    new FontSize(FontSize_NormalKey, "*18"),
                    new FontSize(FontSize_SemiLargeKey, "*20"),
                    new FontSize(FontSize_SemiSemiLargeKey, "*28"),
                    new FontSize(FontSize_SmallKey, "*14"),
                    new FontSize(Numpad_AdditionalButtons_FontSize_NormalKey, "*32"),
                    new FontSize(Numpad_AdditionalButtons_FontSize_SmallKey, "*20"),
                    new FontSize(Numpad_FontSize_NormalKey, "*60"),
                    new FontSize(Numpad_FontSize_SmallKey, "*44"),
                    new FontSize(OrderEditView_MenuGroup_FontSizeKey, OrderEditView_MenuItem_FontSizeKey),
                    new FontSize(OrderEditView_MenuItem_FontSizeKey, FontSize_SmallKey),
                    new FontSize(OrderMenu_MenuItemIndicators_FontSizeKey, "*12"),
                    new FontSize(TableInSectionSchema_FontSize_MediumKey, "17"),
                    new FontSize(TableInSectionSchema_FontSize_MediumLargeKey, "22"),
                    new FontSize(TableInSectionSchema_FontSize_MediumNormalKey, "15"),
                    new FontSize(TableInSectionSchema_FontSize_Reserve_ExtraSmallKey, "11"),
                    new FontSize(TableInSectionSchema_FontSize_Reserve_SmallKey, "12"),
                    new FontSize(TableInSectionSchema_FontSize_SmallKey, "14"),

                    new Size(Grid_ColumnWidthKey, Grid_ColumnKey),
                    new Size(Grid_ColumnWidth_0_15Key, Grid_Column_0_15Key),
                    new Size(Grid_ColumnWidth_0_25Key, Grid_Column_0_25Key),
                    new Size(Grid_ColumnWidth_0_5Key, Grid_Column_0_5Key),
                    new Size(Grid_ColumnWidth_0_75Key, Grid_Column_0_75Key),
                    new Size(Grid_ColumnWidth_1_25Key, Grid_Column_1_25Key),
                    new Size(Grid_ColumnWidth_1_5Key, Grid_Column_1_5Key),
                    new Size(Grid_ColumnWidth_1_75Key, Grid_Column_1_75Key),
                    new Size(Grid_ColumnWidth_10Key, Grid_Column_10Key),
                    new Size(Grid_ColumnWidth_2Key, Grid_Column_2Key),
                    new Size(Grid_ColumnWidth_2_25Key, Grid_Column_2_25Key),
                    new Size(Grid_ColumnWidth_2_5Key, Grid_Column_2_5Key),
                    new Size(Grid_ColumnWidth_3Key, Grid_Column_3Key),
                    new Size(Grid_ColumnWidth_3_25Key, Grid_Column_3_25Key),
                    new Size(Grid_ColumnWidth_4Key, Grid_Column_4Key),
                    new Size(Grid_ColumnWidth_4_5Key, Grid_Column_4_5Key),
                    new Size(Grid_ColumnWidth_5Key, Grid_Column_5Key),
                    new Size(Grid_ColumnWidth_5_5Key, Grid_Column_5_5Key),
                    new Size(Grid_ColumnWidth_6Key, Grid_Column_6Key),
                    new Size(Grid_ColumnWidth_6_5Key, Grid_Column_6_5Key),
                    new Size(Grid_ColumnWidth_7Key, Grid_Column_7Key),
                    new Size(Grid_ColumnWidth_7_5Key, Grid_Column_7_5Key),
                    new Size(Grid_ColumnWidth_8Key, Grid_Column_8Key),
                    new Size(Grid_ColumnWidth_9Key, Grid_Column_9Key),
                    new Size(Grid_RowHeightKey, Grid_RowKey),
                    new Size(Grid_RowHeight_0_15Key, Grid_Row_0_15Key),
                    new Size(Grid_RowHeight_0_2Key, Grid_Row_0_2Key),
                    new Size(Grid_RowHeight_0_25Key, Grid_Row_0_25Key),
                    new Size(Grid_RowHeight_0_4Key, Grid_Row_0_4Key),
                    new Size(Grid_RowHeight_0_5Key, Grid_Row_0_5Key),
                    new Size(Grid_RowHeight_0_75Key, Grid_Row_0_75Key),
                    new Size(Grid_RowHeight_1_25Key, Grid_Row_1_25Key),
                    new Size(Grid_RowHeight_1_5Key, Grid_Row_1_5Key),
                    new Size(Grid_RowHeight_1_75Key, Grid_Row_1_75Key),
                    new Size(Grid_RowHeight_10Key, Grid_Row_10Key),
                    new Size(Grid_RowHeight_2Key, Grid_Row_2Key),
                    new Size(Grid_RowHeight_2_5Key, Grid_Row_2_5Key),
                    new Size(Grid_RowHeight_3Key, Grid_Row_3Key),
                    new Size(Grid_RowHeight_4Key, Grid_Row_4Key),
                    new Size(Grid_RowHeight_5Key, Grid_Row_5Key),
                    new Size(Grid_RowHeight_5_5Key, Grid_Row_5_5Key),
                    new Size(Grid_RowHeight_6Key, Grid_Row_6Key),
                    new Size(Grid_RowHeight_6_5Key, Grid_Row_6_5Key),
                    new Size(Grid_RowHeight_7Key, Grid_Row_7Key),
                    new Size(Grid_RowHeight_7_5Key, Grid_Row_7_5Key),
                    new Size(Grid_RowHeight_8Key, Grid_Row_8Key),
                    new Size(Grid_RowHeight_9Key, Grid_Row_9Key),
                    new Size(Grid_RowHeight_9_5Key, Grid_Row_9_5Key),
                    new Size(KitchenDisplay_ByProducts_Columns_StatusKey, "*250"),
                    new Size(OrderEditView_Columns_AmountKey, "*60"),
                    new Size(OrderEditView_Columns_PriceKey, "*90"),
                    new Size(OrderEditView_OrderItem_HeightKey, Grid_Row_0_5Key),
                    new Size(OrdersView_WaiterItem_HeightKey, Grid_RowKey),
                    new Size(PaymentsView_OrderItem_HeightKey, Grid_Row_0_5Key),
                    new Size(PaymentsView_PaymentItem_HeightKey, "*40"),
                    new Size(ProductItemFullInfo_ButtonSizeHeightKey, "55"),

                    new GridSize(Grid_ColumnKey, "1.0c"),
                    new GridSize(Grid_Column_0_15Key, "0.15c"),
                    new GridSize(Grid_Column_0_25Key, "0.25c"),
                    new GridSize(Grid_Column_0_5Key, "0.5c"),
                    new GridSize(Grid_Column_0_75Key, "0.75c"),
                    new GridSize(Grid_Column_1_25Key, "1.25c"),
                    new GridSize(Grid_Column_1_5Key, "1.5c"),
                    new GridSize(Grid_Column_1_75Key, "1.75c"),
                    new GridSize(Grid_Column_10Key, "10.c"),
                    new GridSize(Grid_Column_2Key, "2.0c"),
                    new GridSize(Grid_Column_2_25Key, "2.25c"),
                    new GridSize(Grid_Column_2_5Key, "2.5c"),
                    new GridSize(Grid_Column_3Key, "3.0c"),
                    new GridSize(Grid_Column_3_25Key, "3.25c"),
                    new GridSize(Grid_Column_4Key, "4.0c"),
                    new GridSize(Grid_Column_4_5Key, "4.5c"),
                    new GridSize(Grid_Column_5Key, "5.0c"),
                    new GridSize(Grid_Column_5_5Key, "5.5c"),
                    new GridSize(Grid_Column_6Key, "6.0c"),
                    new GridSize(Grid_Column_6_5Key, "6.5c"),
                    new GridSize(Grid_Column_7Key, "7.0c"),
                    new GridSize(Grid_Column_7_5Key, "7.5c"),
                    new GridSize(Grid_Column_8Key, "8.0c"),
                    new GridSize(Grid_Column_9Key, "9.0c"),
                    new GridSize(Grid_DynamicMargin_NormalKey, "*4"),
                    new GridSize(Grid_RowKey, "1.0r"),
                    new GridSize(Grid_Row_0_15Key, "0.15r"),
                    new GridSize(Grid_Row_0_2Key, "0.2r"),
                    new GridSize(Grid_Row_0_25Key, "0.25r"),
                    new GridSize(Grid_Row_0_4Key, "0.4r"),
                    new GridSize(Grid_Row_0_5Key, "0.5r"),
                    new GridSize(Grid_Row_0_75Key, "0.75r"),
                    new GridSize(Grid_Row_1_25Key, "1.25r"),
                    new GridSize(Grid_Row_1_5Key, "1.5r"),
                    new GridSize(Grid_Row_1_75Key, "1.75r"),
                    new GridSize(Grid_Row_10Key, "10.0r"),
                    new GridSize(Grid_Row_2Key, "2.0r"),
                    new GridSize(Grid_Row_2_5Key, "2.5r"),
                    new GridSize(Grid_Row_3Key, "3.0r"),
                    new GridSize(Grid_Row_4Key, "4.0r"),
                    new GridSize(Grid_Row_5Key, "5.0r"),
                    new GridSize(Grid_Row_5_5Key, "5.5r"),
                    new GridSize(Grid_Row_6Key, "6.0r"),
                    new GridSize(Grid_Row_6_5Key, "6.5r"),
                    new GridSize(Grid_Row_7Key, "7.0r"),
                    new GridSize(Grid_Row_7_5Key, "7.5r"),
                    new GridSize(Grid_Row_8Key, "8.0r"),
                    new GridSize(Grid_Row_9Key, "9.0r"),
                    new GridSize(Grid_Row_9_5Key, "9.5r"),
                    new GridSize(KdsByProductsView_StatusColumn_WidthKey, KitchenDisplay_ByProducts_Columns_StatusKey),
                    new GridSize(OrderEditView_AmountColumn_WidthKey, OrderEditView_Columns_AmountKey),
                    new GridSize(OrderEditView_PriceColumn_WidthKey, OrderEditView_Columns_PriceKey)
                }
            };

            // The light theme lists only overrides. ApplyTheme applies the dark theme under it, so
            // every key it does not list takes the dark value.
            DefaultLightTheme = new Theme
            {
                Name = "DefaultTheme.Light",
                Resources = new List<Resource>(27)
                {
                    new Brush(AlertsPopup_AlertsList_ForegroundKey, "#E8E2D9"),
                    new Brush(AttendancesView_Attendance_BackgroundKey, "#C0C0C0"),
                    new Brush(Button_CheckedKey, "#E8B799"),
                    new Brush(Button_PressedKey, "#E8935F"),
                    new Brush(Compound_BackgroundKey, "#E2DBD0"),
                    new Brush(CompoundModifier_BackgroundKey, "#EAE3D6"),
                    new Brush(Footer_BackgroundKey, "#E2DBD0"),
                    new Brush(FooterItem_Normal_ForegroundKey, CommonForeground_BlackKey),
                    new Brush(FooterItem_Warning_BackgroundKey, "#E05858"),
                    new Brush(GridAdorner_Disabled_ForegroundKey, "#808080"),
                    new Brush(ListAdorner_BackgroundKey, "#E2DBD0"),
                    new Brush(ListAdorner_ForegroundKey, CommonForeground_BlackKey),
                    new Brush(LoginViewItem_BackgroundKey, "#B2E2DBD0"),
                    new Brush(Numpad_AdditionalButtons_BackgroundKey, "#E2DBD0"),
                    new Brush(Numpad_BackgroundKey, "#EDE6DC"),
                    new Brush(PageItem_Hint_ForegroundKey, "#9E764F"),
                    new Brush(PageItem_Normal_BackgroundKey, "#FFFFFF"),
                    new Brush(PageItem_Normal_Background_LightKey, "#E2DBD0"),
                    new Brush(PageItem_Normal_ForegroundKey, CommonForeground_BlackKey),
                    new Brush(PageItem_Warning_BackgroundKey, "#EAA476"),
                    new Brush(PaymentPageView_AdditionalButtons_BackgroundKey, "#E8D6C1"),
                    new Brush(PaymentPageView_Block_BackgroundKey, Numpad_BackgroundKey),
                    new Brush(ScrollButton_BackgroundKey, "#E2DBD0"),
                    new Brush(ScrollButton_ForegroundKey, CommonForeground_BlackKey),
                    new Brush(TableInSectionSchema_CustomerName_BackgroundKey, "#E8B799"),
                    new Brush(ThemeBrush_BackgroundKey, "#EAE3D6"),
                    new Brush(Window_BackgroundKey, "#EFECEA")
                }
            };

            // With an entry assembly, the path is built from that assembly's folder, so it does
            // not depend on the current directory. Otherwise the relative path is resolved against
            // the current directory when the file is opened.
            var entryAssembly = Assembly.GetEntryAssembly();

            if (entryAssembly != null)
            {
                UiThemesPath = Path.Combine(Path.GetDirectoryName(entryAssembly.Location), @"Resources\Themes.xml");
            }
            else
            {
                UiThemesPath = @".\Resources\Themes.xml";
            }

            // Apply only stores source strings, so no size, brush or font is computed here. The
            // window state at this point has no effect on later reads.
            Apply(DefaultDarkTheme);
        }

        /// <summary>
        /// Builds validating reader settings from the schema embedded in this assembly. Single
        /// throws InvalidOperationException when no manifest name ends in the schema name, or when
        /// several do. A schema with errors throws through the handler passed to XmlSchema.Read.
        /// LoadThemes calls this inside its try block, so each of these failures ends as a logged
        /// warning and an empty theme list. The schema is read again on every LoadThemes call.
        /// </summary>
        private static XmlReaderSettings CreateThemesXmlReaderSettings()
        {
            var assembly = Assembly.GetExecutingAssembly();

            var theResourceName = assembly.GetManifestResourceNames().Single(n => n.EndsWith(ThemeSchemaResourceName));
            XmlSchema schema;
            using (Stream stream = assembly.GetManifestResourceStream(theResourceName))
            {
                schema = XmlSchema.Read(stream, (_, args) => { throw new InvalidOperationException("Schema loading error: " + args.Message); });
            }

            var readerSettings = new XmlReaderSettings();
            readerSettings.Schemas.Add(schema);
            // With ValidationType.Schema and no validation event handler attached, a document that
            // breaks the schema makes the reader throw while Deserialize is running.
            readerSettings.ValidationType = ValidationType.Schema;
            return readerSettings;
        }

        /// <summary>
        /// Writes the named theme into Resources. The two built-in names never read Themes.xml. Any
        /// other name reads and checks the whole file; an unknown name or an unreadable file leaves
        /// Resources as it was, with only a debug log line. ApplyTheme does not call ResetCache.
        /// </summary>
        public static void ApplyTheme(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // The test is ordinal and case-sensitive, so "defaulttheme.dark" is treated as a file
            // theme name. It runs before the file is read, so a file theme named like a built-in
            // one is never applied here.
            if (name == DefaultDarkTheme.Name)
            {
                Apply(DefaultDarkTheme);

                return;
            }

            if (name == DefaultLightTheme.Name)
            {
                // Dark first and the light overrides on top. Without the dark step, keys the light
                // theme does not list would keep whatever the previous theme set.
                Apply(DefaultDarkTheme);
                Apply(DefaultLightTheme);

                return;
            }

            // Because the file is read here, a schema or CheckTheme failure anywhere in it makes
            // every file theme unavailable, not only the broken one.
            var themes = LoadThemes();
            // If names repeat, FirstOrDefault takes the first matching theme in file order.
            var theme = themes.FirstOrDefault(p => p.Name == name);
            if (theme == null)
            {
                Log.Debug($"Theme '{name}' not found");
                return;
            }

            //Применяем темы по очереди. Каждая тема - "наследник" от предыдущей.
            var ancestorThemes = new List<Theme>();
            // Ancestors are collected from the nearest outward. The walk stops at the first name
            // that is not in the file, which includes the built-in theme names, so those are
            // applied separately below. The loop ends because LoadThemes rejects the whole file
            // when any theme has a cyclic BasedOn.
            var basedOn = theme.BasedOn;
            while (basedOn != null)
            {
                var ancestorTheme = themes.FirstOrDefault(p => p.Name == basedOn);
                if (ancestorTheme != null)
                {
                    ancestorThemes.Add(ancestorTheme);
                }

                basedOn = ancestorTheme?.BasedOn;
            }

            // The built-in base is applied first, then the most distant ancestor and the requested
            // theme last, so the nearest definition of a key wins. Keys that no theme in the chain
            // defines take the values of the built-in base.
            Apply(DefaultDarkTheme);
            // Picks the base of the farthest file ancestor, or of the theme itself when it has
            // none. Example: Mine is based on Base, and Base is based on "DefaultTheme.Light".
            // Then ancestorThemes is [Base], and Base's BasedOn is the light name. The order
            // becomes dark, light, Base, Mine. A chain ending with no BasedOn or with the dark
            // name gets only the dark base.
            if ((ancestorThemes.LastOrDefault() ?? theme).BasedOn == DefaultLightTheme.Name)
            {
                Apply(DefaultLightTheme);
            }

            ancestorThemes.Reverse();
            foreach (var ancestorTheme in ancestorThemes)
            {
                Apply(ancestorTheme);
            }

            Apply(theme);
        }

        /// <summary>
        /// Forwards to ThemeResourceDictionary.ResetCache. Nothing in this class calls it;
        /// ApplyTheme only replaces entries in Resources.
        /// </summary>
        public static void ResetCache()
        {
            ThemeResourceDictionary.ResetCache();
        }

        /// <summary>
        /// Lookup that also reports whether the value may be reused. canCache is true only for
        /// brushes and font families, whose parse does not involve the window. Size and grid-size
        /// values are recomputed from the current window on each call, so they are reported as not
        /// cacheable. A null or unknown key gives null with canCache false, where the Dictionary
        /// indexer would throw.
        /// </summary>
        internal static object GetResourceValue(string resourceKey, out bool canCache)
        {
            IThemeResource resource;
            if (resourceKey != null && Resources.TryGetValue(resourceKey, out resource))
            {
                canCache = resource is BrushResource || resource is FontFamilyResource;

                return resource.GetValue(Resources);
            }

            canCache = false;
            return null;
        }

        /// <summary>
        /// Reads and validates Themes.xml and returns its themes, or an empty array when the file
        /// is missing or anything fails. The caught failures include IO errors, schema validation,
        /// deserialization and every CheckTheme exception. All of them are logged as a single
        /// warning.
        /// </summary>
        public static IReadOnlyCollection<Theme> LoadThemes()
        {
            if (!File.Exists(UiThemesPath))
            {
                Log.Debug($"Themes file '{UiThemesPath}' not found.");
                return Array.Empty<Theme>();
            }

            var serializer = new XmlSerializer(typeof(Themes));

            try
            {
                using (var fileStream = new FileStream(UiThemesPath, FileMode.Open, FileAccess.Read))
                using (XmlReader reader = XmlReader.Create(fileStream, CreateThemesXmlReaderSettings()))
                {
                    var themesFile = (Themes)serializer.Deserialize(reader);

                    // Every theme is checked against the whole file before any is returned. One
                    // theme with a missing base, a duplicate key or a reference cycle therefore
                    // empties the result for all.
                    foreach (Theme theme in themesFile.Items)
                    {
                        CheckTheme(theme, themesFile);
                    }

                    return themesFile.Items;
                }
            }
            catch (Exception ex)
            {
                // The exception object is passed along with the message, so the log keeps its
                // details while the caller just sees an empty list.
                Log.Warn($"Loading Ui themes file error.", ex);
                return Array.Empty<Theme>();
            }
        }

        /// <summary>
        /// Reads the default value that the IsInDesignMode property's metadata has for
        /// FrameworkElement, and keeps it in isInDesignMode so later reads skip the descriptor
        /// lookup. GetRowHeight and GetColumnWidth use it to fall back to the 1024×768 defaults
        /// without touching the main window.
        /// </summary>
        internal static bool IsInDesignModeStatic
        {
            get
            {
                if (!isInDesignMode.HasValue)
                {
                    var prop = DesignerProperties.IsInDesignModeProperty;
                    isInDesignMode = (bool)DependencyPropertyDescriptor
                        .FromProperty(prop, typeof(FrameworkElement))
                        .Metadata.DefaultValue;
                }

                return isInDesignMode.Value;
            }
        }

        /// <summary>
        /// Null until the first read of IsInDesignModeStatic, then fixed for the rest of the
        /// process.
        /// </summary>
        private static bool? isInDesignMode;

        /// <summary>
        /// Stores each entry of the theme in Resources through ApplyResource, in list order, so a
        /// key listed twice in one theme keeps the later entry. An exception from ApplyResource
        /// stops the loop with the theme's earlier entries already stored. For themes other than
        /// the two built-in ones, the names of the applied resources are also written to the debug
        /// log.
        /// </summary>
        private static void Apply(Theme theme)
        {
            if (theme == null)
            {
                throw new ArgumentNullException("theme");
            }

            Log.Debug($"Applying theme '{theme.Name}'");

            foreach (var resource in theme.Resources)
            {
                ApplyResource(resource);
            }

            Log.Debug($"Theme '{theme.Name}' applied.");

            if (theme.Name.NotIn(DefaultDarkTheme.Name, DefaultLightTheme.Name))
            {
                // Null names are written as empty strings. The names are grouped with Paginate(6),
                // each group is joined with ", ", and the groups are joined with a comma and a
                // line break.
                string appliedResources = theme.Resources
                    .Select(p => p.Name ?? "")
                    .Paginate(6)
                    .Select(p => p.Join(", "))
                    .Join("," + Environment.NewLine);

                Log.Debug($"Resources was applied:{Environment.NewLine}{appliedResources}.");
            }
        }

        /// <summary>
        /// GetRowHeight and GetColumnWidth treat a measured panel size of 100 or less as not yet
        /// laid out and use the defaults. GetBaseUnit returns 1 for heights below 100. A height of
        /// exactly 100 is used by GetBaseUnit but replaced by 768 in GetRowHeight.
        /// </summary>
        private const double SaneSize = 100;

        private const double DefaultWindowWidth = 1024;

        /// <summary>
        /// Also the reference height for GetBaseUnit. A 768 px panel gives a base unit of exactly
        /// 1, so '*' values equal their own number at that height.
        /// </summary>
        private const double DefaultWindowHeight = 768;

        /// <summary>
        /// Pixels subtracted from the measured height before it is divided into rows. At 768 that
        /// leaves 762, which gives about 69.27 per row.
        /// </summary>
        private const int WindowHeightReserved = 6;

        /// <summary>
        /// Pixels subtracted from the measured width before it is divided into columns. At 1024
        /// that leaves 1011, which gives 101.1 per column.
        /// </summary>
        private const int WindowWidthReserved = 13;

        /// <summary>
        /// The usable height is split into 11 rows and the usable width into 10 columns. "1.0r" is
        /// one eleventh of the usable height and "1.0c" one tenth of the usable width.
        /// </summary>
        private const int RowsCount = 11;

        private const int ColumnsCount = 10;

        /// <summary>
        /// Leading marker for "scale by GetBaseUnit". SizeResource and GridSizeResource both
        /// recognise it.
        /// </summary>
        private const char ScalableSymbol = '*';

        /// <summary>
        /// Trailing markers recognised only by GridSizeResource; SizeResource cannot parse a string
        /// that ends in either.
        /// </summary>
        private const char ColumnSymbol = 'c';

        private const char RowSymbol = 'r';

        /// <summary>
        /// Wraps one theme entry in the resource class for its kind and stores it under its name,
        /// replacing any earlier entry. FontSize and Size differ only in their element kind, and
        /// both become SizeResource. Nothing is parsed here; the constructor only checks that the
        /// value is not empty. A malformed number or color therefore shows up at the first read of
        /// that key, not when the theme is applied.
        /// </summary>
        private static void ApplyResource(Resource resource)
        {
            var key = resource.Name;
            IThemeResource value;

            if (resource is FontSize fsize)
            {
                value = new SizeResource(fsize.Value);
            }
            else if (resource is Size size)
            {
                value = new SizeResource(size.Value);
            }
            else if (resource is Brush brush)
            {
                value = new BrushResource(brush.Value);
            }
            else if (resource is FontFamily fontFamily)
            {
                value = new FontFamilyResource(fontFamily.Value);
            }
            else if (resource is GridSize gridSize)
            {
                value = new GridSizeResource(gridSize.Value);
            }
            else
            {
                // Reached for any Resource of a kind not listed above. The exception carries
                // "resource" as the parameter name.
                throw new ArgumentException(
                    $"Resource '{resource.Name}' has incorrect value '{resource.Value}'",
                    "resource");
            }

            // Indexer assignment overwrites. Applying a theme over another replaces keys one by
            // one instead of starting from an empty map.
            Resources[key] = value;
        }

        /// <summary>
        /// Validates one file theme in the context of its full BasedOn chain. It merges the theme's
        /// own resources with those of each base in turn, adding a base entry only where the key is
        /// still absent, so the nearer definition wins. It then checks FontFamily references and
        /// reference cycles on the merged map. Any problem throws InvalidOperationException, which
        /// LoadThemes turns into an empty result.
        /// </summary>
        private static void CheckTheme(Theme theme, Themes themes)
        {
            //Сразу будем работать с готовым словарем
            var themeResources = theme.Resources.ToDictionary(p => p.Name);

            // Names visited so far, starting with the theme itself, used to detect BasedOn cycles.
            // If A is based on B and B on A, B is added, B's BasedOn is A, and A is already in the
            // list, so the message reads "A -> B -> A".
            var proceedThemes = new List<string> { theme.Name };

            // A theme without BasedOn is checked against the dark theme's resources.
            var baseThemeName = theme.BasedOn ?? DefaultDarkTheme.Name;
            while (baseThemeName != null)
            {
                Theme baseTheme;
                // The built-in names are resolved before the file lookup, so a file theme that
                // reuses a built-in name is never used as a base here.
                if (baseThemeName == DefaultDarkTheme.Name)
                {
                    baseTheme = DefaultDarkTheme;
                }
                else if (baseThemeName == DefaultLightTheme.Name)
                {
                    baseTheme = DefaultLightTheme;
                }
                else
                {
                    if (proceedThemes.Contains(baseThemeName))
                    {
                        throw new InvalidOperationException(
                            $"Theme '{theme.Name}' has recursive BasedOn-reference: {proceedThemes.Join(" -> ")} -> {baseThemeName}.");
                    }

                    proceedThemes.Add(baseThemeName);
                    // SingleOrDefault throws when two file themes share this name, which also
                    // rejects the file.
                    baseTheme = themes.Items.SingleOrDefault(p => p.Name == baseThemeName);
                    if (baseTheme == null)
                    {
                        throw new InvalidOperationException($"Base theme '{theme.BasedOn}' for theme '{theme.Name}' not found");
                    }
                }

                // Base entries fill only keys not already present, so the nearest definition of
                // each key is kept as the walk moves outward.
                foreach (Resource resource in baseTheme.Resources)
                {
                    if (!themeResources.ContainsKey(resource.Name))
                    {
                        themeResources.Add(resource.Name, resource);
                    }
                }

                // The loop ends when the theme just reached has no BasedOn.
                baseThemeName = baseTheme.BasedOn;
            }

            // A FontFamily whose value names a brush or size key in the merged map is rejected,
            // because FontFamilyResource would throw when reading such a reference.
            foreach (FontFamily fontFamilyResource in themeResources.Values.OfType<FontFamily>())
            {
                if (themeResources.TryGetValue(fontFamilyResource.Value, out Resource reference) && !(reference is FontFamily))
                {
                    throw new InvalidOperationException(
                        $"Theme '{theme.Name}' contains invalid FontFamily reference {fontFamilyResource.Name} -> {reference.Name} ");
                }
            }

            // Run last, on the merged map, so a cycle that crosses from the theme into one of its
            // bases is also found.
            CheckRecursiveReference(theme.Name, themeResources);
        }

        /// <summary>
        /// For each entry, follows the chain of values that are themselves keys, and throws when
        /// the chain comes back to an entry already on it. Example: X has value "Y" and Y has value
        /// "X". Starting at X the set holds X, then Y. The lookup of "X" finds X again, Add returns
        /// false, and the message lists the visited names followed by X. A chain ends at the first
        /// value that is not a key, that is, at a literal.
        /// </summary>
        private static void CheckRecursiveReference(
            string themeName,
            IDictionary<string, Resource> resources)
        {
            // Reused for every starting entry and cleared after each, so it only holds the chain
            // currently being walked.
            var toCheck = new HashSet<Resource>();
            foreach (KeyValuePair<string, Resource> item in resources)
            {
                toCheck.Add(item.Value);
                var proceededResource = item.Value;

                // When the value is not a key, TryGetValue sets proceededResource to null and the
                // loop ends. The next foreach iteration starts again from a fresh entry.
                while (resources.TryGetValue(proceededResource.Value, out proceededResource))
                {
                    if (!toCheck.Add(proceededResource))
                    {
                        throw new InvalidOperationException(
                            $"Theme '{themeName}' contains recurcive resource reference: {toCheck.Select(p => p.Name).Join(" -> ")} -> {proceededResource.Name}.");
                    }
                }

                toCheck.Clear();
            }
        }

        #region resources keys

        /// <summary>
        /// Each constant is a key in Resources and in the built-in theme lists. ApplyResource
        /// stores entries under their Name, so a Themes.xml resource must carry the same string to
        /// override one. These FontFamily keys hold font families; in the dark theme Bold, Bolder
        /// and Extrabold map to "Segoe UI Regular", "Segoe UI SemiBold" and "Segoe UI Bold".
        /// </summary>
        public const string FontFamily_BoldKey = "FontFamily.Bold";

        public const string FontFamily_BolderKey = "FontFamily.Bolder";

        public const string FontFamily_ExtraboldKey = "FontFamily.Extrabold";

        /// <summary>
        /// Используем только в KitchenDisplay для маленьких размеров шрифтов
        /// </summary>
        public const string FontFamily_KDS_DefaultKey = "FontFamily.KDS.Default";

        public const string FontFamily_MonospaceKey = "FontFamily.Monospace";

        public const string FontFamily_NormalKey = "FontFamily.Normal";

        public const string FontFamily_SemiboldKey = "FontFamily.Semibold";

        public const string FontFamily_TableInSectionSchema_BoldKey = "FontFamily.TableInSectionSchema.Bold";

        public const string FontFamily_TableInSectionSchema_BolderKey = "FontFamily.TableInSectionSchema.Bolder";

        public const string FontFamily_TableInSectionSchema_DefaultKey = "FontFamily.TableInSectionSchema.Default";

        /// <summary>
        /// Brush keys begin here. A brush key used as another brush's value makes that entry a
        /// reference, which is resolved on each read.
        /// </summary>
        public const string AdditionalOperationsView_CashAreaKey = "AdditionalOperationsView.CashArea";

        public const string AdditionalOperationsView_CustomersAreaKey = "AdditionalOperationsView.CustomersArea";

        public const string AdditionalOperationsView_DocumentsAreaKey = "AdditionalOperationsView.DocumentsArea";

        public const string AdditionalOperationsView_PersonalAreaKey = "AdditionalOperationsView.PersonalArea";

        public const string AdditionalOperationsView_PersonnelAreaKey = "AdditionalOperationsView.PersonnelArea";

        /// <summary>
        /// Используется плагинами для вывода на view
        /// </summary>
        public const string AdditionalOperationsView_PluginAreaKey = "AdditionalOperationsView.PluginArea";

        public const string AdditionalOperationsView_ServiceAreaKey = "AdditionalOperationsView.ServiceArea";

        public const string AdditionalOperationsView_SystemAreaKey = "AdditionalOperationsView.SystemArea";

        public const string AlertsPopup_AlertsList_ForegroundKey = "AlertsPopup.AlertsList.Foreground";

        public const string AttendancesView_Attendance_BackgroundKey = "AttendancesView.Attendance.Background";

        public const string AttendancesView_AttendanceStatus_ClosedKey = "AttendancesView.AttendanceStatus.Closed";

        public const string AttendancesView_AttendanceStatus_EmptyKey = "AttendancesView.AttendanceStatus.Empty";

        public const string AttendancesView_AttendanceStatus_OpenedKey = "AttendancesView.AttendanceStatus.Opened";

        public const string Block_BorderKey = "Block.Border";

        public const string Block_Disabled_ForegroundKey = "Block.Disabled.Foreground";

        public const string Block_Invalid_BackgroundKey = "Block.Invalid.Background";

        public const string Block_Normal_BackgroundKey = "Block.Normal.Background";

        public const string Block_Normal_ForegroundKey = "Block.Normal.Foreground";

        public const string Block_Title_BackgroundKey = "Block.Title.Background";

        public const string Block_Warning_ForegroundKey = "Block.Warning.Foreground";

        /// <summary>
        /// In the dark theme, FooterItem.Checked.Background, ListItem.Selected,
        /// MessageBox.DefaultButton.Foreground, PageItem.Checked.Background and SearchBlock.Border
        /// all refer to this key. The light theme's single override of it ("#E8B799") therefore
        /// changes all five.
        /// </summary>
        public const string Button_CheckedKey = "Button.Checked";

        /// <summary>
        /// Target of FooterItem.Pressed.Background and ListItem.MultiSelected in the dark theme.
        /// Both follow the light theme's override of this key ("#E8935F").
        /// </summary>
        public const string Button_PressedKey = "Button.Pressed";

        public const string CallButton_AcceptKey = "CallButton.Accept";

        public const string CallButton_HangUpKey = "CallButton.HangUp";

        /// <summary>
        /// Используется в изменении количества и в изменении суммы платежа
        /// </summary>
        public const string ComboEditView_StepButton_BackgroundKey = "ComboEditView.StepButton.Background";

        public const string ComboView_DefaultButtonKey = "ComboView.DefaultButton";

        /// <summary>
        /// Target of Block.Normal.Foreground and FooterItem.Pressed.Foreground in the dark theme,
        /// and of ListAdorner.Foreground through Block.Normal.Foreground. The light theme points
        /// FooterItem.Normal.Foreground, ListAdorner.Foreground, PageItem.Normal.Foreground and
        /// ScrollButton.Foreground directly at it.
        /// </summary>
        public const string CommonForeground_BlackKey = "CommonForeground.Black";

        /// <summary>
        /// Target of FooterItem.Normal.Foreground, OrderEditView.CourseButton.Foreground,
        /// PageItem.Normal.Foreground and ScrollButton.Foreground in the dark theme. Changing this
        /// one key recolours all of them unless a later theme sets them directly.
        /// </summary>
        public const string CommonForeground_WhiteKey = "CommonForeground.White";

        public const string Compound_AddAllowed_BackgroundKey = "Compound.AddAllowed.Background";

        public const string Compound_BackgroundKey = "Compound.Background";

        public const string Compound_ReduceAmount_BackgroundKey = "Compound.ReduceAmount.Background";

        public const string CompoundModifier_BackgroundKey = "CompoundModifier.Background";

        public const string ConnectionStatus_OfflineKey = "ConnectionStatus.Offline";

        public const string ConnectionStatus_OnlineKey = "ConnectionStatus.Online";

        public const string CookedProduct_IsDeadKey = "CookedProduct.IsDead";

        public const string CookedProduct_NormalKey = "CookedProduct.Normal";

        public const string DeliveriesButton_Notification_ForegroundKey = "DeliveriesButton.Notification.Foreground";

        public const string DeliveryStatus_CookingCompletedKey = "DeliveryStatus.CookingCompleted";

        public const string DeliveryStatus_CookingStartedKey = "DeliveryStatus.CookingStarted";

        public const string DeliveryStatus_DeliveryGoesToBaseKey = "DeliveryStatus.DeliveryGoesToBase";

        public const string DeliveryStatus_DeliveryLatesToBaseKey = "DeliveryStatus.DeliveryLatesToBase";

        public const string DeliveryStatus_OnWayGoesToClientKey = "DeliveryStatus.OnWayGoesToClient";

        public const string DeliveryStatus_OnWayLatesToClientKey = "DeliveryStatus.OnWayLatesToClient";

        public const string DeliveryStatus_PackedKey = "DeliveryStatus.Packed";

        public const string DeliveryStatus_PaidKey = "DeliveryStatus.Paid";

        public const string DeliveryStatus_TimeToCookKey = "DeliveryStatus.TimeToCook";

        public const string DeliveryStatus_TimeToCookExceededKey = "DeliveryStatus.TimeToCookExceeded";

        /// <summary>
        /// Target of DeliveryStatus.CookingCompleted, Packed and Waiting. Those three share
        /// "#FFF9DF5F" with this key unless a theme sets one of them directly.
        /// </summary>
        public const string DeliveryStatus_UnconfirmedKey = "DeliveryStatus.Unconfirmed";

        public const string DeliveryStatus_WaitingKey = "DeliveryStatus.Waiting";

        public const string DeliveryStatus_WaitingTimeToCookKey = "DeliveryStatus.WaitingTimeToCook";

        public const string DeliveryStatus_WarningKey = "DeliveryStatus.Warning";

        /// <summary>
        /// In the dark theme, ComboEditView.StepButton.Background, FooterItem.Disabled.Background
        /// and ScrollButton.Background refer to this key. The light theme overrides this key and
        /// ScrollButton.Background separately, both to "#E2DBD0".
        /// </summary>
        public const string Footer_BackgroundKey = "Footer.Background";

        public const string FooterItem_Checked_BackgroundKey = "FooterItem.Checked.Background";

        public const string FooterItem_Disabled_BackgroundKey = "FooterItem.Disabled.Background";

        public const string FooterItem_Normal_ForegroundKey = "FooterItem.Normal.Foreground";

        public const string FooterItem_Pressed_BackgroundKey = "FooterItem.Pressed.Background";

        public const string FooterItem_Pressed_ForegroundKey = "FooterItem.Pressed.Foreground";

        public const string FooterItem_Warning_BackgroundKey = "FooterItem.Warning.Background";

        public const string FooterItem_Warning_ForegroundKey = "FooterItem.Warning.Foreground";

        public const string FrontStatus_ErrorKey = "FrontStatus.Error";

        public const string FrontStatus_NormalKey = "FrontStatus.Normal";

        public const string FrontStatus_WarnKey = "FrontStatus.Warn";

        public const string GlassPane_BackgroundKey = "GlassPane.Background";

        public const string GridAdorner_BackgroundKey = "GridAdorner.Background";

        public const string GridAdorner_Disabled_ForegroundKey = "GridAdorner.Disabled.Foreground";

        /// <summary>
        /// Используется в DynamicCardView(у него нет кастомных настроек темы) и в LegalAddressForOrderView(там кастомные настройки).
        /// </summary>
        public const string GridAdorner_ForegroundKey = "GridAdorner.Foreground";

        public const string Header_BackgroundKey = "Header.Background";

        public const string Header_ForegroundKey = "Header.Foreground";

        public const string HeaderItem_Disabled_BackgroundKey = "HeaderItem.Disabled.Background";

        public const string HeaderItem_Disabled_ForegroundKey = "HeaderItem.Disabled.Foreground";

        public const string HeaderItem_Normal_BackgroundKey = "HeaderItem.Normal.Background";

        public const string HeaderItem_Normal_ForegroundKey = "HeaderItem.Normal.Foreground";

        public const string KitchenDisplay_AdjacentLabel_BackgroundKey = "KitchenDisplay.AdjacentLabel.Background";

        public const string KitchenView_CheckBox_BackgroundKey = "KitchenView.CheckBox.Background";

        public const string ListAdorner_BackgroundKey = "ListAdorner.Background";

        public const string ListAdorner_ForegroundKey = "ListAdorner.Foreground";

        public const string ListItem_EvenKey = "ListItem.Even";

        public const string ListItem_MultiSelectedKey = "ListItem.MultiSelected";

        public const string ListItem_OddKey = "ListItem.Odd";

        public const string ListItem_SelectedKey = "ListItem.Selected";

        public const string LoginView_BackgroundKey = "LoginView.Background";

        public const string LoginView_ForegroundKey = "LoginView.Foreground";

        public const string LoginView_Reserves_BackgroundKey = "LoginView.Reserves.Background";

        /// <summary>
        /// Не полностью прозрачная белая кисть
        /// </summary>
        public const string LoginView_ShutdownButton_ForegroundKey = "LoginView.ShutdownButton.Foreground";

        public const string LoginView_TapiCall_BackgroundKey = "LoginView.TapiCall.Background";

        public const string LoginView_TapiCall_ForegroundKey = "LoginView.TapiCall.Foreground";

        public const string LoginView_Top_BackgroundKey = "LoginView.Top.Background";

        /// <summary>
        /// Полупрозрачная черная кисть
        /// </summary>
        public const string LoginViewItem_BackgroundKey = "LoginViewItem.Background";

        public const string LoginViewItem_ForegroundKey = "LoginViewItem.Foreground";

        public const string LogoColor_RedKey = "LogoColor.Red";

        public const string Message_Error_BackgroundKey = "Message.Error.Background";

        public const string Message_Notify_BackgroundKey = "Message.Notify.Background";

        public const string Message_Warn_BackgroundKey = "Message.Warn.Background";

        public const string MessageBox_DefaultButton_ForegroundKey = "MessageBox.DefaultButton.Foreground";

        public const string Numpad_AdditionalButtons_BackgroundKey = "Numpad.AdditionalButtons.Background";

        /// <summary>
        /// Фон кнопок в нампаде
        /// </summary>
        public const string Numpad_BackgroundKey = "Numpad.Background";

        public const string OrderEditView_CourseButton_BackgroundKey = "OrderEditView.CourseButton.Background";

        public const string OrderEditView_CourseButton_ForegroundKey = "OrderEditView.CourseButton.Foreground";

        public const string OrderEditView_CourseButton_Selected_ForegroundKey = "OrderEditView.CourseButton.Selected.Foreground";

        public const string OrderItem_DeletedKey = "OrderItem.Deleted";

        public const string PageItem_Checked_BackgroundKey = "PageItem.Checked.Background";

        public const string PageItem_Checked_ForegroundKey = "PageItem.Checked.Foreground";

        public const string PageItem_Disabled_BackgroundKey = "PageItem.Disabled.Background";

        public const string PageItem_Disabled_ForegroundKey = "PageItem.Disabled.Foreground";

        public const string PageItem_Hint_ForegroundKey = "PageItem.Hint.Foreground";

        /// <summary>
        /// PageItem.Checked.Foreground refers to this key. With the light theme's "#FFFFFF" here,
        /// the checked foreground becomes white without being listed in that theme.
        /// </summary>
        public const string PageItem_Normal_BackgroundKey = "PageItem.Normal.Background";

        public const string PageItem_Normal_Background_LightKey = "PageItem.Normal.Background.Light";

        public const string PageItem_Normal_ForegroundKey = "PageItem.Normal.Foreground";

        public const string PageItem_Warning_BackgroundKey = "PageItem.Warning.Background";

        public const string PageItem_Warning_ForegroundKey = "PageItem.Warning.Foreground";

        public const string PageItem_Warning_Foreground_LightKey = "PageItem.Warning.Foreground.Light";

        public const string PaymentPageView_AdditionalButtons_BackgroundKey = "PaymentPageView.AdditionalButtons.Background";

        public const string PaymentPageView_Block_BackgroundKey = "PaymentPageView.Block.Background";

        public const string ReserveStatus_LateKey = "ReserveStatus.Late";

        public const string ReserveStatus_NearKey = "ReserveStatus.Near";

        public const string ReserveStatus_NotNearKey = "ReserveStatus.NotNear";

        public const string ReserveStatus_TimeIsComingKey = "ReserveStatus.TimeIsComing";

        public const string Revenue_CompletedKey = "Revenue.Completed";

        public const string Revenue_NotCompletedKey = "Revenue.NotCompleted";

        public const string RideStatus_WarningKey = "RideStatus.Warning";

        public const string ScrollButton_BackgroundKey = "ScrollButton.Background";

        public const string ScrollButton_ForegroundKey = "ScrollButton.Foreground";

        public const string SearchBlock_BorderKey = "SearchBlock.Border";

        public const string StockBatchesExpiration_Normal_BackgroundKey = "StockBatchesExpiration.Normal.Background";

        public const string StockBatchesExpiration_Warning_BackgroundKey = "StockBatchesExpiration.Warning.Background";

        public const string StopList_Item_BackgroundKey = "StopList.Item.Background";

        public const string TableInSectionSchema_AlertIcon_BackgroundKey = "TableInSectionSchema.AlertIcon.Background";

        public const string TableInSectionSchema_CustomerName_BackgroundKey = "TableInSectionSchema.CustomerName.Background";

        public const string TableStatus_BindedGuestKey = "TableStatus.BindedGuest";

        public const string TableStatus_HasPrintedDishesKey = "TableStatus.HasPrintedDishes";

        public const string TableStatus_HasReadyDishesKey = "TableStatus.HasReadyDishes";

        public const string TableStatus_HasServedDishesKey = "TableStatus.HasServedDishes";

        public const string TableStatus_NewKey = "TableStatus.New";

        public const string TableStatus_OrderPrechequeKey = "TableStatus.OrderPrecheque";

        public const string TableStatus_Vacant_BorderKey = "TableStatus.Vacant.Border";

        public const string ThemeBrush_BackgroundKey = "ThemeBrush.Background";

        /// <summary>
        /// Используется рамкой в результатах поиска. Цвет совпадает с ТабПанели
        /// </summary>
        public const string ThemeBrush_ForegroundKey = "ThemeBrush.Foreground";

        public const string ToggleButton_TurnOff_BackgroundKey = "ToggleButton.TurnOff.Background";

        public const string ToggleButton_TurnOn_BackgroundKey = "ToggleButton.TurnOn.Background";

        public const string Window_BackgroundKey = "Window.Background";

        public const string Window_ForegroundKey = "Window.Foreground";

        public const string Сompound_AddForbidden_BackgroundKey = "Сompound.AddForbidden.Background";

        /// <summary>
        /// Size keys begin here. FontSize and Size entries both resolve to doubles through
        /// SizeResource. The '*' values scale with the main panel height; the others are fixed.
        /// </summary>
        public const string Button_FontSize_ExtraLargeKey = "Button.FontSize.ExtraLarge";

        public const string Button_FontSize_ExtraSmallKey = "Button.FontSize.ExtraSmall";

        public const string Button_FontSize_LargeKey = "Button.FontSize.Large";

        public const string Button_FontSize_NormalKey = "Button.FontSize.Normal";

        public const string Button_FontSize_SmallKey = "Button.FontSize.Small";

        public const string Button_IconSizeKey = "Button.IconSize";

        public const string Button_IconSize_LargeKey = "Button.IconSize.Large";

        public const string DeliveriesListView_Item_FontSize_LargeKey = "DeliveriesListView.Item.FontSize.Large";

        public const string DeliveriesListView_Status_IconSizeKey = "DeliveriesListView.Status.IconSize";

        public const string FontSize_ExtraExtraLargeKey = "FontSize.ExtraExtraLarge";

        public const string FontSize_ExtraExtraSmallKey = "FontSize.ExtraExtraSmall";

        public const string FontSize_ExtraLargeKey = "FontSize.ExtraLarge";

        public const string FontSize_ExtraSmallKey = "FontSize.ExtraSmall";

        public const string FontSize_LargeKey = "FontSize.Large";

        public const string FontSize_MediumKey = "FontSize.Medium";

        public const string FontSize_MediumSmallKey = "FontSize.MediumSmall";

        public const string FontSize_NormalKey = "FontSize.Normal";

        public const string FontSize_SemiLargeKey = "FontSize.SemiLarge";

        public const string FontSize_SemiSemiLargeKey = "FontSize.SemiSemiLarge";

        public const string FontSize_SmallKey = "FontSize.Small";

        public const string Numpad_AdditionalButtons_FontSize_NormalKey = "Numpad.AdditionalButtons.FontSize.Normal";

        public const string Numpad_AdditionalButtons_FontSize_SmallKey = "Numpad.AdditionalButtons.FontSize.Small";

        public const string Numpad_FontSize_NormalKey = "Numpad.FontSize.Normal";

        public const string Numpad_FontSize_SmallKey = "Numpad.FontSize.Small";

        /// <summary>
        /// A size chain: MenuGroup refers to MenuItem, which refers to FontSize.Small ("*14"). With
        /// a 1080 px panel the read gives 14 × 1.40625 = 19.6875, which rounds to 20.
        /// </summary>
        public const string OrderEditView_MenuGroup_FontSizeKey = "OrderEditView.MenuGroup.FontSize";

        /// <summary>
        /// Размер шрифта на странице с группами блюда и непосредственно с блюдами
        /// </summary>
        public const string OrderEditView_MenuItem_FontSizeKey = "OrderEditView.MenuItem.FontSize";

        public const string OrderMenu_MenuItemIndicators_FontSizeKey = "OrderMenu.MenuItemIndicators.FontSize";

        /// <summary>
        /// These six TableInSectionSchema font sizes have no '*' in the dark theme: 17, 22, 15, 11,
        /// 12 and 14. They keep those values at any window size.
        /// </summary>
        public const string TableInSectionSchema_FontSize_MediumKey = "TableInSectionSchema.FontSize.Medium";

        public const string TableInSectionSchema_FontSize_MediumLargeKey = "TableInSectionSchema.FontSize.MediumLarge";

        public const string TableInSectionSchema_FontSize_MediumNormalKey = "TableInSectionSchema.FontSize.MediumNormal";

        public const string TableInSectionSchema_FontSize_Reserve_ExtraSmallKey = "TableInSectionSchema.FontSize.Reserve.ExtraSmall";

        public const string TableInSectionSchema_FontSize_Reserve_SmallKey = "TableInSectionSchema.FontSize.Reserve.Small";

        public const string TableInSectionSchema_FontSize_SmallKey = "TableInSectionSchema.FontSize.Small";

        /// <summary>
        /// A Size key whose dark value refers to the matching Grid.Column.* grid-size key. The
        /// double and the GridLength therefore round the same product to the same pixel count.
        /// </summary>
        public const string Grid_ColumnWidthKey = "Grid.ColumnWidth";

        public const string Grid_ColumnWidth_0_15Key = "Grid.ColumnWidth.0.15";

        public const string Grid_ColumnWidth_0_25Key = "Grid.ColumnWidth.0.25";

        public const string Grid_ColumnWidth_0_5Key = "Grid.ColumnWidth.0.5";

        public const string Grid_ColumnWidth_0_75Key = "Grid.ColumnWidth.0.75";

        public const string Grid_ColumnWidth_1_25Key = "Grid.ColumnWidth.1.25";

        public const string Grid_ColumnWidth_1_5Key = "Grid.ColumnWidth.1.5";

        public const string Grid_ColumnWidth_1_75Key = "Grid.ColumnWidth.1.75";

        public const string Grid_ColumnWidth_10Key = "Grid.ColumnWidth.10";

        public const string Grid_ColumnWidth_2Key = "Grid.ColumnWidth.2";

        public const string Grid_ColumnWidth_2_25Key = "Grid.ColumnWidth.2.25";

        public const string Grid_ColumnWidth_2_5Key = "Grid.ColumnWidth.2.5";

        public const string Grid_ColumnWidth_3Key = "Grid.ColumnWidth.3";

        public const string Grid_ColumnWidth_3_25Key = "Grid.ColumnWidth.3.25";

        public const string Grid_ColumnWidth_4Key = "Grid.ColumnWidth.4";

        public const string Grid_ColumnWidth_4_5Key = "Grid.ColumnWidth.4.5";

        public const string Grid_ColumnWidth_5Key = "Grid.ColumnWidth.5";

        public const string Grid_ColumnWidth_5_5Key = "Grid.ColumnWidth.5.5";

        public const string Grid_ColumnWidth_6Key = "Grid.ColumnWidth.6";

        public const string Grid_ColumnWidth_6_5Key = "Grid.ColumnWidth.6.5";

        public const string Grid_ColumnWidth_7Key = "Grid.ColumnWidth.7";

        public const string Grid_ColumnWidth_7_5Key = "Grid.ColumnWidth.7.5";

        public const string Grid_ColumnWidth_8Key = "Grid.ColumnWidth.8";

        public const string Grid_ColumnWidth_9Key = "Grid.ColumnWidth.9";

        /// <summary>
        /// Grid.RowHeight refers to Grid.Row ("1.0r"). At the fallback height that is 762 / 11 ≈
        /// 69.27, which rounds to 69.
        /// </summary>
        public const string Grid_RowHeightKey = "Grid.RowHeight";

        public const string Grid_RowHeight_0_15Key = "Grid.RowHeight.0.15";

        public const string Grid_RowHeight_0_2Key = "Grid.RowHeight.0.2";

        public const string Grid_RowHeight_0_25Key = "Grid.RowHeight.0.25";

        public const string Grid_RowHeight_0_4Key = "Grid.RowHeight.0.4";

        public const string Grid_RowHeight_0_5Key = "Grid.RowHeight.0.5";

        public const string Grid_RowHeight_0_75Key = "Grid.RowHeight.0.75";

        public const string Grid_RowHeight_1_25Key = "Grid.RowHeight.1.25";

        public const string Grid_RowHeight_1_5Key = "Grid.RowHeight.1.5";

        public const string Grid_RowHeight_1_75Key = "Grid.RowHeight.1.75";

        public const string Grid_RowHeight_10Key = "Grid.RowHeight.10";

        public const string Grid_RowHeight_2Key = "Grid.RowHeight.2";

        public const string Grid_RowHeight_2_5Key = "Grid.RowHeight.2.5";

        public const string Grid_RowHeight_3Key = "Grid.RowHeight.3";

        public const string Grid_RowHeight_4Key = "Grid.RowHeight.4";

        /// <summary>
        /// Measured in parts of screen height
        /// </summary>
        public const string Grid_RowHeight_5Key = "Grid.RowHeight.5";

        public const string Grid_RowHeight_5_5Key = "Grid.RowHeight.5.5";

        public const string Grid_RowHeight_6Key = "Grid.RowHeight.6";

        public const string Grid_RowHeight_6_5Key = "Grid.RowHeight.6.5";

        public const string Grid_RowHeight_7Key = "Grid.RowHeight.7";

        public const string Grid_RowHeight_7_5Key = "Grid.RowHeight.7.5";

        public const string Grid_RowHeight_8Key = "Grid.RowHeight.8";

        public const string Grid_RowHeight_9Key = "Grid.RowHeight.9";

        public const string Grid_RowHeight_9_5Key = "Grid.RowHeight.9.5";

        /// <summary>
        /// Dark values "*250", "*60" and "*90" for these three column keys. They are doubles scaled
        /// by the base unit. The GridSize keys near the end of the list refer to them to get column
        /// widths.
        /// </summary>
        public const string KitchenDisplay_ByProducts_Columns_StatusKey = "KitchenDisplay.ByProducts.Columns.Status";

        public const string OrderEditView_Columns_AmountKey = "OrderEditView.Columns.Amount";

        public const string OrderEditView_Columns_PriceKey = "OrderEditView.Columns.Price";

        public const string OrderEditView_OrderItem_HeightKey = "OrderEditView.OrderItem.Height";

        public const string OrdersView_WaiterItem_HeightKey = "OrdersView.WaiterItem.Height";

        public const string PaymentsView_OrderItem_HeightKey = "PaymentsView.OrderItem.Height";

        public const string PaymentsView_PaymentItem_HeightKey = "PaymentsView.PaymentItem.Height";

        /// <summary>
        /// Dark value "55" without '*', so this height stays 55 at any window size.
        /// </summary>
        public const string ProductItemFullInfo_ButtonSizeHeightKey = "ProductItemFullInfo.ButtonSizeHeight";

        /// <summary>
        /// GridSize keys begin here. Most dark values are column or row fractions ("c"/"r")
        /// resolved by GridSizeResource against the current window.
        /// </summary>
        public const string Grid_ColumnKey = "Grid.Column";

        public const string Grid_Column_0_15Key = "Grid.Column.0.15";

        public const string Grid_Column_0_25Key = "Grid.Column.0.25";

        public const string Grid_Column_0_5Key = "Grid.Column.0.5";

        public const string Grid_Column_0_75Key = "Grid.Column.0.75";

        public const string Grid_Column_1_25Key = "Grid.Column.1.25";

        public const string Grid_Column_1_5Key = "Grid.Column.1.5";

        public const string Grid_Column_1_75Key = "Grid.Column.1.75";

        public const string Grid_Column_10Key = "Grid.Column.10";

        public const string Grid_Column_2Key = "Grid.Column.2";

        public const string Grid_Column_2_25Key = "Grid.Column.2.25";

        public const string Grid_Column_2_5Key = "Grid.Column.2.5";

        public const string Grid_Column_3Key = "Grid.Column.3";

        public const string Grid_Column_3_25Key = "Grid.Column.3.25";

        public const string Grid_Column_4Key = "Grid.Column.4";

        public const string Grid_Column_4_5Key = "Grid.Column.4.5";

        public const string Grid_Column_5Key = "Grid.Column.5";

        public const string Grid_Column_5_5Key = "Grid.Column.5.5";

        public const string Grid_Column_6Key = "Grid.Column.6";

        public const string Grid_Column_6_5Key = "Grid.Column.6.5";

        public const string Grid_Column_7Key = "Grid.Column.7";

        public const string Grid_Column_7_5Key = "Grid.Column.7.5";

        public const string Grid_Column_8Key = "Grid.Column.8";

        public const string Grid_Column_9Key = "Grid.Column.9";

        /// <summary>
        /// Among the built-in grid sizes, the only '*' value: 4 × GetBaseUnit, which is 4 px at 768
        /// and 6 px at 1080.
        /// </summary>
        public const string Grid_DynamicMargin_NormalKey = "Grid.DynamicMargin.Normal";

        /// <summary>
        /// One row: about 69 px at the fallback height and about 98 px with a 1080 px panel.
        /// </summary>
        public const string Grid_RowKey = "Grid.Row";

        public const string Grid_Row_0_15Key = "Grid.Row.0.15";

        public const string Grid_Row_0_2Key = "Grid.Row.0.2";

        public const string Grid_Row_0_25Key = "Grid.Row.0.25";

        public const string Grid_Row_0_4Key = "Grid.Row.0.4";

        public const string Grid_Row_0_5Key = "Grid.Row.0.5";

        public const string Grid_Row_0_75Key = "Grid.Row.0.75";

        public const string Grid_Row_1_25Key = "Grid.Row.1.25";

        public const string Grid_Row_1_5Key = "Grid.Row.1.5";

        public const string Grid_Row_1_75Key = "Grid.Row.1.75";

        public const string Grid_Row_10Key = "Grid.Row.10";

        public const string Grid_Row_2Key = "Grid.Row.2";

        public const string Grid_Row_2_5Key = "Grid.Row.2.5";

        public const string Grid_Row_3Key = "Grid.Row.3";

        public const string Grid_Row_4Key = "Grid.Row.4";

        /// <summary>
        /// Measured in parts of screen height
        /// </summary>
        public const string Grid_Row_5Key = "Grid.Row.5";

        public const string Grid_Row_5_5Key = "Grid.Row.5.5";

        public const string Grid_Row_6Key = "Grid.Row.6";

        public const string Grid_Row_6_5Key = "Grid.Row.6.5";

        public const string Grid_Row_7Key = "Grid.Row.7";

        public const string Grid_Row_7_5Key = "Grid.Row.7.5";

        public const string Grid_Row_8Key = "Grid.Row.8";

        public const string Grid_Row_9Key = "Grid.Row.9";

        public const string Grid_Row_9_5Key = "Grid.Row.9.5";

        /// <summary>
        /// These three GridSize keys refer to Size keys, so GridSizeResource wraps the rounded
        /// double as a pixel length.
        /// </summary>
        public const string KdsByProductsView_StatusColumn_WidthKey = "KdsByProductsView.StatusColumn.Width";

        public const string OrderEditView_AmountColumn_WidthKey = "OrderEditView.AmountColumn.Width";

        public const string OrderEditView_PriceColumn_WidthKey = "OrderEditView.PriceColumn.Width";

        #endregion

        #region typed resources

        /// <summary>
        /// Each property read goes through GetResource and resolves the key anew against Resources,
        /// so it reflects the theme applied last. Only the literal parse at the end of a chain is
        /// cached. A missing key gives default(T). If a theme stores a key as a different resource
        /// kind from the property's type, the cast in GetResource throws.
        /// </summary>
        public static MediaFontFamily FontFamily_Bold => GetResource<MediaFontFamily>(FontFamily_BoldKey);
        
        public static MediaFontFamily FontFamily_Bolder => GetResource<MediaFontFamily>(FontFamily_BolderKey);

        public static MediaFontFamily FontFamily_Extrabold => GetResource<MediaFontFamily>(FontFamily_ExtraboldKey);

        /// <summary>
        /// Используем только в KitchenDisplay для маленьких размеров шрифтов
        /// </summary>
        public static MediaFontFamily FontFamily_KDS_Default => GetResource<MediaFontFamily>(FontFamily_KDS_DefaultKey);

        public static MediaFontFamily FontFamily_Monospace => GetResource<MediaFontFamily>(FontFamily_MonospaceKey);

        public static MediaFontFamily FontFamily_Normal => GetResource<MediaFontFamily>(FontFamily_NormalKey);

        public static MediaFontFamily FontFamily_Semibold => GetResource<MediaFontFamily>(FontFamily_SemiboldKey);

        public static MediaFontFamily FontFamily_TableInSectionSchema_Bold => GetResource<MediaFontFamily>(FontFamily_TableInSectionSchema_BoldKey);

        public static MediaFontFamily FontFamily_TableInSectionSchema_Bolder => GetResource<MediaFontFamily>(FontFamily_TableInSectionSchema_BolderKey);

        public static MediaFontFamily FontFamily_TableInSectionSchema_Default => GetResource<MediaFontFamily>(FontFamily_TableInSectionSchema_DefaultKey);

        /// <summary>
        /// Brush properties return the brush cached in the resolved BrushResource, so repeated
        /// reads give the same object until that key is applied again. A missing key gives null.
        /// </summary>
        public static MediaBrush AdditionalOperationsView_CashArea => GetResource<MediaBrush>(AdditionalOperationsView_CashAreaKey);

        public static MediaBrush AdditionalOperationsView_CustomersArea => GetResource<MediaBrush>(AdditionalOperationsView_CustomersAreaKey);

        public static MediaBrush AdditionalOperationsView_DocumentsArea => GetResource<MediaBrush>(AdditionalOperationsView_DocumentsAreaKey);

        public static MediaBrush AdditionalOperationsView_PersonalArea => GetResource<MediaBrush>(AdditionalOperationsView_PersonalAreaKey);

        public static MediaBrush AdditionalOperationsView_PersonnelArea => GetResource<MediaBrush>(AdditionalOperationsView_PersonnelAreaKey);

        /// <summary>
        /// Используется плагинами для вывода на view
        /// </summary>
        public static MediaBrush AdditionalOperationsView_PluginArea => GetResource<MediaBrush>(AdditionalOperationsView_PluginAreaKey);

        public static MediaBrush AdditionalOperationsView_ServiceArea => GetResource<MediaBrush>(AdditionalOperationsView_ServiceAreaKey);

        public static MediaBrush AdditionalOperationsView_SystemArea => GetResource<MediaBrush>(AdditionalOperationsView_SystemAreaKey);

        public static MediaBrush AlertsPopup_AlertsList_Foreground => GetResource<MediaBrush>(AlertsPopup_AlertsList_ForegroundKey);

        public static MediaBrush AttendancesView_Attendance_Background => GetResource<MediaBrush>(AttendancesView_Attendance_BackgroundKey);

        public static MediaBrush AttendancesView_AttendanceStatus_Closed => GetResource<MediaBrush>(AttendancesView_AttendanceStatus_ClosedKey);

        public static MediaBrush AttendancesView_AttendanceStatus_Empty => GetResource<MediaBrush>(AttendancesView_AttendanceStatus_EmptyKey);

        public static MediaBrush AttendancesView_AttendanceStatus_Opened => GetResource<MediaBrush>(AttendancesView_AttendanceStatus_OpenedKey);

        public static MediaBrush Block_Border => GetResource<MediaBrush>(Block_BorderKey);

        public static MediaBrush Block_Disabled_Foreground => GetResource<MediaBrush>(Block_Disabled_ForegroundKey);

        public static MediaBrush Block_Invalid_Background => GetResource<MediaBrush>(Block_Invalid_BackgroundKey);

        public static MediaBrush Block_Normal_Background => GetResource<MediaBrush>(Block_Normal_BackgroundKey);

        public static MediaBrush Block_Normal_Foreground => GetResource<MediaBrush>(Block_Normal_ForegroundKey);

        public static MediaBrush Block_Title_Background => GetResource<MediaBrush>(Block_Title_BackgroundKey);

        public static MediaBrush Block_Warning_Foreground => GetResource<MediaBrush>(Block_Warning_ForegroundKey);

        public static MediaBrush Button_Checked => GetResource<MediaBrush>(Button_CheckedKey);

        public static MediaBrush Button_Pressed => GetResource<MediaBrush>(Button_PressedKey);

        public static MediaBrush CallButton_Accept => GetResource<MediaBrush>(CallButton_AcceptKey);

        public static MediaBrush CallButton_HangUp => GetResource<MediaBrush>(CallButton_HangUpKey);

        /// <summary>
        /// Используется в изменении количества и в изменении суммы платежа
        /// </summary>
        public static MediaBrush ComboEditView_StepButton_Background => GetResource<MediaBrush>(ComboEditView_StepButton_BackgroundKey);

        public static MediaBrush ComboView_DefaultButton => GetResource<MediaBrush>(ComboView_DefaultButtonKey);

        public static MediaBrush CommonForeground_Black => GetResource<MediaBrush>(CommonForeground_BlackKey);

        public static MediaBrush CommonForeground_White => GetResource<MediaBrush>(CommonForeground_WhiteKey);

        public static MediaBrush Compound_AddAllowed_Background => GetResource<MediaBrush>(Compound_AddAllowed_BackgroundKey);

        public static MediaBrush Compound_Background => GetResource<MediaBrush>(Compound_BackgroundKey);

        public static MediaBrush Compound_ReduceAmount_Background => GetResource<MediaBrush>(Compound_ReduceAmount_BackgroundKey);

        public static MediaBrush CompoundModifier_Background => GetResource<MediaBrush>(CompoundModifier_BackgroundKey);

        public static MediaBrush ConnectionStatus_Offline => GetResource<MediaBrush>(ConnectionStatus_OfflineKey);

        public static MediaBrush ConnectionStatus_Online => GetResource<MediaBrush>(ConnectionStatus_OnlineKey);

        public static MediaBrush CookedProduct_IsDead => GetResource<MediaBrush>(CookedProduct_IsDeadKey);

        public static MediaBrush CookedProduct_Normal => GetResource<MediaBrush>(CookedProduct_NormalKey);

        public static MediaBrush DeliveriesButton_Notification_Foreground => GetResource<MediaBrush>(DeliveriesButton_Notification_ForegroundKey);

        public static MediaBrush DeliveryStatus_CookingCompleted => GetResource<MediaBrush>(DeliveryStatus_CookingCompletedKey);

        public static MediaBrush DeliveryStatus_CookingStarted => GetResource<MediaBrush>(DeliveryStatus_CookingStartedKey);

        public static MediaBrush DeliveryStatus_DeliveryGoesToBase => GetResource<MediaBrush>(DeliveryStatus_DeliveryGoesToBaseKey);

        public static MediaBrush DeliveryStatus_DeliveryLatesToBase => GetResource<MediaBrush>(DeliveryStatus_DeliveryLatesToBaseKey);

        public static MediaBrush DeliveryStatus_OnWayGoesToClient => GetResource<MediaBrush>(DeliveryStatus_OnWayGoesToClientKey);

        public static MediaBrush DeliveryStatus_OnWayLatesToClient => GetResource<MediaBrush>(DeliveryStatus_OnWayLatesToClientKey);

        public static MediaBrush DeliveryStatus_Packed => GetResource<MediaBrush>(DeliveryStatus_PackedKey);

        public static MediaBrush DeliveryStatus_Paid => GetResource<MediaBrush>(DeliveryStatus_PaidKey);

        public static MediaBrush DeliveryStatus_TimeToCook => GetResource<MediaBrush>(DeliveryStatus_TimeToCookKey);

        public static MediaBrush DeliveryStatus_TimeToCookExceeded => GetResource<MediaBrush>(DeliveryStatus_TimeToCookExceededKey);

        public static MediaBrush DeliveryStatus_Unconfirmed => GetResource<MediaBrush>(DeliveryStatus_UnconfirmedKey);

        public static MediaBrush DeliveryStatus_Waiting => GetResource<MediaBrush>(DeliveryStatus_WaitingKey);

        public static MediaBrush DeliveryStatus_WaitingTimeToCook => GetResource<MediaBrush>(DeliveryStatus_WaitingTimeToCookKey);

        public static MediaBrush DeliveryStatus_Warning => GetResource<MediaBrush>(DeliveryStatus_WarningKey);

        public static MediaBrush Footer_Background => GetResource<MediaBrush>(Footer_BackgroundKey);

        public static MediaBrush FooterItem_Checked_Background => GetResource<MediaBrush>(FooterItem_Checked_BackgroundKey);

        public static MediaBrush FooterItem_Disabled_Background => GetResource<MediaBrush>(FooterItem_Disabled_BackgroundKey);

        public static MediaBrush FooterItem_Normal_Foreground => GetResource<MediaBrush>(FooterItem_Normal_ForegroundKey);

        public static MediaBrush FooterItem_Pressed_Background => GetResource<MediaBrush>(FooterItem_Pressed_BackgroundKey);

        public static MediaBrush FooterItem_Pressed_Foreground => GetResource<MediaBrush>(FooterItem_Pressed_ForegroundKey);

        public static MediaBrush FooterItem_Warning_Background => GetResource<MediaBrush>(FooterItem_Warning_BackgroundKey);

        public static MediaBrush FooterItem_Warning_Foreground => GetResource<MediaBrush>(FooterItem_Warning_ForegroundKey);

        public static MediaBrush FrontStatus_Error => GetResource<MediaBrush>(FrontStatus_ErrorKey);

        public static MediaBrush FrontStatus_Normal => GetResource<MediaBrush>(FrontStatus_NormalKey);

        public static MediaBrush FrontStatus_Warn => GetResource<MediaBrush>(FrontStatus_WarnKey);

        public static MediaBrush GlassPane_Background => GetResource<MediaBrush>(GlassPane_BackgroundKey);

        public static MediaBrush GridAdorner_Background => GetResource<MediaBrush>(GridAdorner_BackgroundKey);

        public static MediaBrush GridAdorner_Disabled_Foreground => GetResource<MediaBrush>(GridAdorner_Disabled_ForegroundKey);

        /// <summary>
        /// Используется в DynamicCardView(у него нет кастомных настроек темы) и в LegalAddressForOrderView(там кастомные настройки).
        /// </summary>
        public static MediaBrush GridAdorner_Foreground => GetResource<MediaBrush>(GridAdorner_ForegroundKey);

        public static MediaBrush Header_Background => GetResource<MediaBrush>(Header_BackgroundKey);

        public static MediaBrush Header_Foreground => GetResource<MediaBrush>(Header_ForegroundKey);

        public static MediaBrush HeaderItem_Disabled_Background => GetResource<MediaBrush>(HeaderItem_Disabled_BackgroundKey);

        public static MediaBrush HeaderItem_Disabled_Foreground => GetResource<MediaBrush>(HeaderItem_Disabled_ForegroundKey);

        public static MediaBrush HeaderItem_Normal_Background => GetResource<MediaBrush>(HeaderItem_Normal_BackgroundKey);

        public static MediaBrush HeaderItem_Normal_Foreground => GetResource<MediaBrush>(HeaderItem_Normal_ForegroundKey);

        public static MediaBrush KitchenDisplay_AdjacentLabel_Background => GetResource<MediaBrush>(KitchenDisplay_AdjacentLabel_BackgroundKey);

        public static MediaBrush KitchenView_CheckBox_Background => GetResource<MediaBrush>(KitchenView_CheckBox_BackgroundKey);

        public static MediaBrush ListAdorner_Background => GetResource<MediaBrush>(ListAdorner_BackgroundKey);

        public static MediaBrush ListAdorner_Foreground => GetResource<MediaBrush>(ListAdorner_ForegroundKey);

        public static MediaBrush ListItem_Even => GetResource<MediaBrush>(ListItem_EvenKey);

        public static MediaBrush ListItem_MultiSelected => GetResource<MediaBrush>(ListItem_MultiSelectedKey);

        public static MediaBrush ListItem_Odd => GetResource<MediaBrush>(ListItem_OddKey);

        public static MediaBrush ListItem_Selected => GetResource<MediaBrush>(ListItem_SelectedKey);

        public static MediaBrush LoginView_Background => GetResource<MediaBrush>(LoginView_BackgroundKey);

        public static MediaBrush LoginView_Foreground => GetResource<MediaBrush>(LoginView_ForegroundKey);

        public static MediaBrush LoginView_Reserves_Background => GetResource<MediaBrush>(LoginView_Reserves_BackgroundKey);

        /// <summary>
        /// Не полностью прозрачная белая кисть
        /// </summary>
        public static MediaBrush LoginView_ShutdownButton_Foreground => GetResource<MediaBrush>(LoginView_ShutdownButton_ForegroundKey);

        public static MediaBrush LoginView_TapiCall_Background => GetResource<MediaBrush>(LoginView_TapiCall_BackgroundKey);

        public static MediaBrush LoginView_TapiCall_Foreground => GetResource<MediaBrush>(LoginView_TapiCall_ForegroundKey);

        public static MediaBrush LoginView_Top_Background => GetResource<MediaBrush>(LoginView_Top_BackgroundKey);

        /// <summary>
        /// Полупрозрачная черная кисть
        /// </summary>
        public static MediaBrush LoginViewItem_Background => GetResource<MediaBrush>(LoginViewItem_BackgroundKey);

        public static MediaBrush LoginViewItem_Foreground => GetResource<MediaBrush>(LoginViewItem_ForegroundKey);

        public static MediaBrush LogoColor_Red => GetResource<MediaBrush>(LogoColor_RedKey);

        public static MediaBrush Message_Error_Background => GetResource<MediaBrush>(Message_Error_BackgroundKey);

        public static MediaBrush Message_Notify_Background => GetResource<MediaBrush>(Message_Notify_BackgroundKey);

        public static MediaBrush Message_Warn_Background => GetResource<MediaBrush>(Message_Warn_BackgroundKey);

        public static MediaBrush MessageBox_DefaultButton_Foreground => GetResource<MediaBrush>(MessageBox_DefaultButton_ForegroundKey);

        public static MediaBrush Numpad_AdditionalButtons_Background => GetResource<MediaBrush>(Numpad_AdditionalButtons_BackgroundKey);

        /// <summary>
        /// Фон кнопок в нампаде
        /// </summary>
        public static MediaBrush Numpad_Background => GetResource<MediaBrush>(Numpad_BackgroundKey);

        public static MediaBrush OrderEditView_CourseButton_Background => GetResource<MediaBrush>(OrderEditView_CourseButton_BackgroundKey);

        public static MediaBrush OrderEditView_CourseButton_Foreground => GetResource<MediaBrush>(OrderEditView_CourseButton_ForegroundKey);

        public static MediaBrush OrderEditView_CourseButton_Selected_Foreground => GetResource<MediaBrush>(OrderEditView_CourseButton_Selected_ForegroundKey);

        public static MediaBrush OrderItem_Deleted => GetResource<MediaBrush>(OrderItem_DeletedKey);

        public static MediaBrush PageItem_Checked_Background => GetResource<MediaBrush>(PageItem_Checked_BackgroundKey);

        public static MediaBrush PageItem_Checked_Foreground => GetResource<MediaBrush>(PageItem_Checked_ForegroundKey);

        public static MediaBrush PageItem_Disabled_Background => GetResource<MediaBrush>(PageItem_Disabled_BackgroundKey);

        public static MediaBrush PageItem_Disabled_Foreground => GetResource<MediaBrush>(PageItem_Disabled_ForegroundKey);

        public static MediaBrush PageItem_Hint_Foreground => GetResource<MediaBrush>(PageItem_Hint_ForegroundKey);

        public static MediaBrush PageItem_Normal_Background => GetResource<MediaBrush>(PageItem_Normal_BackgroundKey);

        public static MediaBrush PageItem_Normal_Background_Light => GetResource<MediaBrush>(PageItem_Normal_Background_LightKey);

        public static MediaBrush PageItem_Normal_Foreground => GetResource<MediaBrush>(PageItem_Normal_ForegroundKey);

        public static MediaBrush PageItem_Warning_Background => GetResource<MediaBrush>(PageItem_Warning_BackgroundKey);

        public static MediaBrush PageItem_Warning_Foreground => GetResource<MediaBrush>(PageItem_Warning_ForegroundKey);

        public static MediaBrush PageItem_Warning_Foreground_Light => GetResource<MediaBrush>(PageItem_Warning_Foreground_LightKey);

        public static MediaBrush PaymentPageView_AdditionalButtons_Background => GetResource<MediaBrush>(PaymentPageView_AdditionalButtons_BackgroundKey);

        public static MediaBrush PaymentPageView_Block_Background => GetResource<MediaBrush>(PaymentPageView_Block_BackgroundKey);

        public static MediaBrush ReserveStatus_Late => GetResource<MediaBrush>(ReserveStatus_LateKey);

        public static MediaBrush ReserveStatus_Near => GetResource<MediaBrush>(ReserveStatus_NearKey);

        public static MediaBrush ReserveStatus_NotNear => GetResource<MediaBrush>(ReserveStatus_NotNearKey);

        public static MediaBrush ReserveStatus_TimeIsComing => GetResource<MediaBrush>(ReserveStatus_TimeIsComingKey);

        public static MediaBrush Revenue_Completed => GetResource<MediaBrush>(Revenue_CompletedKey);

        public static MediaBrush Revenue_NotCompleted => GetResource<MediaBrush>(Revenue_NotCompletedKey);

        public static MediaBrush RideStatus_Warning => GetResource<MediaBrush>(RideStatus_WarningKey);

        public static MediaBrush ScrollButton_Background => GetResource<MediaBrush>(ScrollButton_BackgroundKey);

        public static MediaBrush ScrollButton_Foreground => GetResource<MediaBrush>(ScrollButton_ForegroundKey);

        public static MediaBrush SearchBlock_Border => GetResource<MediaBrush>(SearchBlock_BorderKey);

        public static MediaBrush StockBatchesExpiration_Normal_Background => GetResource<MediaBrush>(StockBatchesExpiration_Normal_BackgroundKey);

        public static MediaBrush StockBatchesExpiration_Warning_Background => GetResource<MediaBrush>(StockBatchesExpiration_Warning_BackgroundKey);

        public static MediaBrush StopList_Item_Background => GetResource<MediaBrush>(StopList_Item_BackgroundKey);

        public static MediaBrush TableInSectionSchema_AlertIcon_Background => GetResource<MediaBrush>(TableInSectionSchema_AlertIcon_BackgroundKey);

        public static MediaBrush TableInSectionSchema_CustomerName_Background => GetResource<MediaBrush>(TableInSectionSchema_CustomerName_BackgroundKey);

        public static MediaBrush TableStatus_BindedGuest => GetResource<MediaBrush>(TableStatus_BindedGuestKey);

        public static MediaBrush TableStatus_HasPrintedDishes => GetResource<MediaBrush>(TableStatus_HasPrintedDishesKey);

        public static MediaBrush TableStatus_HasReadyDishes => GetResource<MediaBrush>(TableStatus_HasReadyDishesKey);

        public static MediaBrush TableStatus_HasServedDishes => GetResource<MediaBrush>(TableStatus_HasServedDishesKey);

        public static MediaBrush TableStatus_New => GetResource<MediaBrush>(TableStatus_NewKey);

        public static MediaBrush TableStatus_OrderPrecheque => GetResource<MediaBrush>(TableStatus_OrderPrechequeKey);

        public static MediaBrush TableStatus_Vacant_Border => GetResource<MediaBrush>(TableStatus_Vacant_BorderKey);

        public static MediaBrush ThemeBrush_Background => GetResource<MediaBrush>(ThemeBrush_BackgroundKey);

        /// <summary>
        /// Используется рамкой в результатах поиска. Цвет совпадает с ТабПанели
        /// </summary>
        public static MediaBrush ThemeBrush_Foreground => GetResource<MediaBrush>(ThemeBrush_ForegroundKey);

        public static MediaBrush ToggleButton_TurnOff_Background => GetResource<MediaBrush>(ToggleButton_TurnOff_BackgroundKey);

        public static MediaBrush ToggleButton_TurnOn_Background => GetResource<MediaBrush>(ToggleButton_TurnOn_BackgroundKey);

        public static MediaBrush Window_Background => GetResource<MediaBrush>(Window_BackgroundKey);

        public static MediaBrush Window_Foreground => GetResource<MediaBrush>(Window_ForegroundKey);

        /// <summary>
        /// Last brush property. The size properties below return doubles recomputed from the window
        /// on each read.
        /// </summary>
        public static MediaBrush Сompound_AddForbidden_Background => GetResource<MediaBrush>(Сompound_AddForbidden_BackgroundKey);

        /// <summary>
        /// Button font size (24 * UnitScale) 
        /// </summary>
        public static double Button_FontSize_ExtraLarge => GetResource<double>(Button_FontSize_ExtraLargeKey);

        /// <summary>
        /// Button font size (10 * UnitScale) 
        /// </summary>
        public static double Button_FontSize_ExtraSmall => GetResource<double>(Button_FontSize_ExtraSmallKey);

        /// <summary>
        /// Button font size (16 * UnitScale) 
        /// </summary>
        public static double Button_FontSize_Large => GetResource<double>(Button_FontSize_LargeKey);

        /// <summary>
        /// Button font size (14 * UnitScale) 
        /// </summary>
        public static double Button_FontSize_Normal => GetResource<double>(Button_FontSize_NormalKey);

        /// <summary>
        /// Button font size (12 * UnitScale) 
        /// </summary>
        public static double Button_FontSize_Small => GetResource<double>(Button_FontSize_SmallKey);

        /// <summary>
        /// Dark value "*25": 25 at a 768 px panel and 25 × 1.40625 = 35.16, which rounds to 35, at
        /// 1080 px.
        /// </summary>
        public static double Button_IconSize => GetResource<double>(Button_IconSizeKey);

        /// <summary>
        /// Dark value "*35": at a 1080 px panel 35 × 1.40625 = 49.22, which rounds to 49.
        /// </summary>
        public static double Button_IconSize_Large => GetResource<double>(Button_IconSize_LargeKey);

        /// <summary>
        /// Dark value "*22": at a 1080 px panel 22 × 1.40625 = 30.94, which rounds to 31.
        /// </summary>
        public static double DeliveriesListView_Item_FontSize_Large => GetResource<double>(DeliveriesListView_Item_FontSize_LargeKey);

        /// <summary>
        /// Dark value "*44": at a 1080 px panel 44 × 1.40625 = 61.875, which rounds to 62.
        /// </summary>
        public static double DeliveriesListView_Status_IconSize => GetResource<double>(DeliveriesListView_Status_IconSizeKey);

        /// <summary>
        /// Dark value "*48": at a 1080 px panel 48 × 1.40625 = 67.5. Math.Round sends the half to
        /// the even value, 68.
        /// </summary>
        public static double FontSize_ExtraExtraLarge => GetResource<double>(FontSize_ExtraExtraLargeKey);

        /// <DevComment>
        /// final value will be rounded :(
        /// </DevComment>
        public static double FontSize_ExtraExtraSmall => GetResource<double>(FontSize_ExtraExtraSmallKey);

        /// <summary>
        /// font size (36 * UnitScale) 
        /// </summary>
        public static double FontSize_ExtraLarge => GetResource<double>(FontSize_ExtraLargeKey);

        /// <summary>
        /// font size (12 * UnitScale) 
        /// </summary>
        public static double FontSize_ExtraSmall => GetResource<double>(FontSize_ExtraSmallKey);

        /// <summary>
        /// font size (30 * UnitScale) 
        /// </summary>
        public static double FontSize_Large => GetResource<double>(FontSize_LargeKey);

        /// <summary>
        /// font size (16 * UnitScale) 
        /// </summary>
        public static double FontSize_Medium => GetResource<double>(FontSize_MediumKey);

        /// <summary>
        /// font size (13 * UnitScale) 
        /// </summary>
        public static double FontSize_MediumSmall => GetResource<double>(FontSize_MediumSmallKey);

        /// <summary>
        /// font size (18 * UnitScale) 
        /// </summary>
        public static double FontSize_Normal => GetResource<double>(FontSize_NormalKey);

        /// <summary>
        /// font size (20 * UnitScale) 
        /// </summary>
        public static double FontSize_SemiLarge => GetResource<double>(FontSize_SemiLargeKey);

        /// <summary>
        /// font size (28 * UnitScale) 
        /// </summary>
        public static double FontSize_SemiSemiLarge => GetResource<double>(FontSize_SemiSemiLargeKey);

        /// <summary>
        /// font size (14 * UnitScale) 
        /// </summary>
        public static double FontSize_Small => GetResource<double>(FontSize_SmallKey);

        /// <summary>
        /// Dark value "*32": at a 1080 px panel 32 × 1.40625 is exactly 45, so no rounding takes
        /// place.
        /// </summary>
        public static double Numpad_AdditionalButtons_FontSize_Normal => GetResource<double>(Numpad_AdditionalButtons_FontSize_NormalKey);

        /// <summary>
        /// Dark value "*20": at a 1080 px panel 20 × 1.40625 = 28.125, which rounds to 28.
        /// </summary>
        public static double Numpad_AdditionalButtons_FontSize_Small => GetResource<double>(Numpad_AdditionalButtons_FontSize_SmallKey);

        /// <summary>
        /// Dark value "*60": at a 1080 px panel 60 × 1.40625 = 84.375, which rounds to 84.
        /// </summary>
        public static double Numpad_FontSize_Normal => GetResource<double>(Numpad_FontSize_NormalKey);

        /// <summary>
        /// Dark value "*44", the same as DeliveriesListView.Status.IconSize: 62 at a 1080 px panel.
        /// </summary>
        public static double Numpad_FontSize_Small => GetResource<double>(Numpad_FontSize_SmallKey);

        /// <summary>
        /// MenuGroup holds a reference instead of a number. A theme that changes only
        /// OrderEditView.MenuItem.FontSize therefore changes both this property and the next.
        /// </summary>
        public static double OrderEditView_MenuGroup_FontSize => GetResource<double>(OrderEditView_MenuGroup_FontSizeKey);

        /// <summary>
        /// Размер шрифта на странице с группами блюда и непосредственно с блюдами
        /// </summary>
        public static double OrderEditView_MenuItem_FontSize => GetResource<double>(OrderEditView_MenuItem_FontSizeKey);

        /// <summary>
        /// Dark value "*12": at a 1080 px panel 12 × 1.40625 = 16.875, which rounds to 17.
        /// </summary>
        public static double OrderMenu_MenuItemIndicators_FontSize => GetResource<double>(OrderMenu_MenuItemIndicators_FontSizeKey);

        /// <summary>
        /// Unscaled, so GetBaseUnit plays no part. The value is the same before and after the main
        /// window is laid out.
        /// </summary>
        public static double TableInSectionSchema_FontSize_Medium => GetResource<double>(TableInSectionSchema_FontSize_MediumKey);

        public static double TableInSectionSchema_FontSize_MediumLarge => GetResource<double>(TableInSectionSchema_FontSize_MediumLargeKey);

        public static double TableInSectionSchema_FontSize_MediumNormal => GetResource<double>(TableInSectionSchema_FontSize_MediumNormalKey);

        public static double TableInSectionSchema_FontSize_Reserve_ExtraSmall => GetResource<double>(TableInSectionSchema_FontSize_Reserve_ExtraSmallKey);

        public static double TableInSectionSchema_FontSize_Reserve_Small => GetResource<double>(TableInSectionSchema_FontSize_Reserve_SmallKey);

        public static double TableInSectionSchema_FontSize_Small => GetResource<double>(TableInSectionSchema_FontSize_SmallKey);

        /// <summary>
        /// Double counterpart of Grid_Column. Both round the same product, so with a 1920 px panel
        /// both give 191.
        /// </summary>
        public static double Grid_ColumnWidth => GetResource<double>(Grid_ColumnWidthKey);

        public static double Grid_ColumnWidth_0_15 => GetResource<double>(Grid_ColumnWidth_0_15Key);

        public static double Grid_ColumnWidth_0_25 => GetResource<double>(Grid_ColumnWidth_0_25Key);

        public static double Grid_ColumnWidth_0_5 => GetResource<double>(Grid_ColumnWidth_0_5Key);

        public static double Grid_ColumnWidth_0_75 => GetResource<double>(Grid_ColumnWidth_0_75Key);

        public static double Grid_ColumnWidth_1_25 => GetResource<double>(Grid_ColumnWidth_1_25Key);

        public static double Grid_ColumnWidth_1_5 => GetResource<double>(Grid_ColumnWidth_1_5Key);

        public static double Grid_ColumnWidth_1_75 => GetResource<double>(Grid_ColumnWidth_1_75Key);

        public static double Grid_ColumnWidth_10 => GetResource<double>(Grid_ColumnWidth_10Key);

        public static double Grid_ColumnWidth_2 => GetResource<double>(Grid_ColumnWidth_2Key);

        public static double Grid_ColumnWidth_2_25 => GetResource<double>(Grid_ColumnWidth_2_25Key);

        public static double Grid_ColumnWidth_2_5 => GetResource<double>(Grid_ColumnWidth_2_5Key);

        public static double Grid_ColumnWidth_3 => GetResource<double>(Grid_ColumnWidth_3Key);

        public static double Grid_ColumnWidth_3_25 => GetResource<double>(Grid_ColumnWidth_3_25Key);

        public static double Grid_ColumnWidth_4 => GetResource<double>(Grid_ColumnWidth_4Key);

        public static double Grid_ColumnWidth_4_5 => GetResource<double>(Grid_ColumnWidth_4_5Key);

        public static double Grid_ColumnWidth_5 => GetResource<double>(Grid_ColumnWidth_5Key);

        public static double Grid_ColumnWidth_5_5 => GetResource<double>(Grid_ColumnWidth_5_5Key);

        public static double Grid_ColumnWidth_6 => GetResource<double>(Grid_ColumnWidth_6Key);

        public static double Grid_ColumnWidth_6_5 => GetResource<double>(Grid_ColumnWidth_6_5Key);

        public static double Grid_ColumnWidth_7 => GetResource<double>(Grid_ColumnWidth_7Key);

        public static double Grid_ColumnWidth_7_5 => GetResource<double>(Grid_ColumnWidth_7_5Key);

        public static double Grid_ColumnWidth_8 => GetResource<double>(Grid_ColumnWidth_8Key);

        public static double Grid_ColumnWidth_9 => GetResource<double>(Grid_ColumnWidth_9Key);

        /// <summary>
        /// Double counterpart of Grid_Row. With a 1080 px panel it is (1080 − 6) / 11 ≈ 97.64,
        /// which rounds to 98.
        /// </summary>
        public static double Grid_RowHeight => GetResource<double>(Grid_RowHeightKey);

        public static double Grid_RowHeight_0_15 => GetResource<double>(Grid_RowHeight_0_15Key);

        public static double Grid_RowHeight_0_2 => GetResource<double>(Grid_RowHeight_0_2Key);

        public static double Grid_RowHeight_0_25 => GetResource<double>(Grid_RowHeight_0_25Key);

        public static double Grid_RowHeight_0_4 => GetResource<double>(Grid_RowHeight_0_4Key);

        public static double Grid_RowHeight_0_5 => GetResource<double>(Grid_RowHeight_0_5Key);

        public static double Grid_RowHeight_0_75 => GetResource<double>(Grid_RowHeight_0_75Key);

        public static double Grid_RowHeight_1_25 => GetResource<double>(Grid_RowHeight_1_25Key);

        public static double Grid_RowHeight_1_5 => GetResource<double>(Grid_RowHeight_1_5Key);

        public static double Grid_RowHeight_1_75 => GetResource<double>(Grid_RowHeight_1_75Key);

        public static double Grid_RowHeight_10 => GetResource<double>(Grid_RowHeight_10Key);

        public static double Grid_RowHeight_2 => GetResource<double>(Grid_RowHeight_2Key);

        public static double Grid_RowHeight_2_5 => GetResource<double>(Grid_RowHeight_2_5Key);

        public static double Grid_RowHeight_3 => GetResource<double>(Grid_RowHeight_3Key);

        public static double Grid_RowHeight_4 => GetResource<double>(Grid_RowHeight_4Key);

        /// <summary>
        /// Measured in parts of screen height
        /// </summary>
        public static double Grid_RowHeight_5 => GetResource<double>(Grid_RowHeight_5Key);

        public static double Grid_RowHeight_5_5 => GetResource<double>(Grid_RowHeight_5_5Key);

        public static double Grid_RowHeight_6 => GetResource<double>(Grid_RowHeight_6Key);

        public static double Grid_RowHeight_6_5 => GetResource<double>(Grid_RowHeight_6_5Key);

        public static double Grid_RowHeight_7 => GetResource<double>(Grid_RowHeight_7Key);

        public static double Grid_RowHeight_7_5 => GetResource<double>(Grid_RowHeight_7_5Key);

        public static double Grid_RowHeight_8 => GetResource<double>(Grid_RowHeight_8Key);

        public static double Grid_RowHeight_9 => GetResource<double>(Grid_RowHeight_9Key);

        public static double Grid_RowHeight_9_5 => GetResource<double>(Grid_RowHeight_9_5Key);

        /// <summary>
        /// "*250": 250 at a 768 px panel and 352 at 1080 px.
        /// </summary>
        public static double KitchenDisplay_ByProducts_Columns_Status => GetResource<double>(KitchenDisplay_ByProducts_Columns_StatusKey);

        /// <summary>
        /// "*60": 60 at a 768 px panel and 84.375, rounded to 84, at 1080 px.
        /// </summary>
        public static double OrderEditView_Columns_Amount => GetResource<double>(OrderEditView_Columns_AmountKey);

        /// <summary>
        /// "*90": 90 at a 768 px panel and 126.5625, rounded to 127, at 1080 px.
        /// </summary>
        public static double OrderEditView_Columns_Price => GetResource<double>(OrderEditView_Columns_PriceKey);

        /// <summary>
        /// Refers to Grid.Row.0.5. At the fallback height 0.5 × 69.27 = 34.64, which rounds to 35.
        /// </summary>
        public static double OrderEditView_OrderItem_Height => GetResource<double>(OrderEditView_OrderItem_HeightKey);

        /// <summary>
        /// Refers to Grid.Row, so it equals one row height: 69 at the fallback height.
        /// </summary>
        public static double OrdersView_WaiterItem_Height => GetResource<double>(OrdersView_WaiterItem_HeightKey);

        /// <summary>
        /// Same reference as OrderEditView.OrderItem.Height, so both heights match until a theme
        /// sets one of them directly.
        /// </summary>
        public static double PaymentsView_OrderItem_Height => GetResource<double>(PaymentsView_OrderItem_HeightKey);

        /// <summary>
        /// "*40": 40 at a 768 px panel and 56.25, rounded to 56, at 1080 px.
        /// </summary>
        public static double PaymentsView_PaymentItem_Height => GetResource<double>(PaymentsView_PaymentItem_HeightKey);

        /// <summary>
        /// "55" without '*', so it stays 55 at any window size.
        /// </summary>
        public static double ProductItemFullInfo_ButtonSizeHeight => GetResource<double>(ProductItemFullInfo_ButtonSizeHeightKey);

        /// <summary>
        /// The GridLength properties return pixel lengths, never star or auto, whose value is
        /// already rounded to a whole number.
        /// </summary>
        public static GridLength Grid_Column => GetResource<GridLength>(Grid_ColumnKey);

        public static GridLength Grid_Column_0_15 => GetResource<GridLength>(Grid_Column_0_15Key);

        public static GridLength Grid_Column_0_25 => GetResource<GridLength>(Grid_Column_0_25Key);

        public static GridLength Grid_Column_0_5 => GetResource<GridLength>(Grid_Column_0_5Key);

        public static GridLength Grid_Column_0_75 => GetResource<GridLength>(Grid_Column_0_75Key);

        public static GridLength Grid_Column_1_25 => GetResource<GridLength>(Grid_Column_1_25Key);

        public static GridLength Grid_Column_1_5 => GetResource<GridLength>(Grid_Column_1_5Key);

        public static GridLength Grid_Column_1_75 => GetResource<GridLength>(Grid_Column_1_75Key);

        public static GridLength Grid_Column_10 => GetResource<GridLength>(Grid_Column_10Key);

        public static GridLength Grid_Column_2 => GetResource<GridLength>(Grid_Column_2Key);

        public static GridLength Grid_Column_2_25 => GetResource<GridLength>(Grid_Column_2_25Key);

        public static GridLength Grid_Column_2_5 => GetResource<GridLength>(Grid_Column_2_5Key);

        public static GridLength Grid_Column_3 => GetResource<GridLength>(Grid_Column_3Key);

        public static GridLength Grid_Column_3_25 => GetResource<GridLength>(Grid_Column_3_25Key);

        public static GridLength Grid_Column_4 => GetResource<GridLength>(Grid_Column_4Key);

        public static GridLength Grid_Column_4_5 => GetResource<GridLength>(Grid_Column_4_5Key);

        public static GridLength Grid_Column_5 => GetResource<GridLength>(Grid_Column_5Key);

        public static GridLength Grid_Column_5_5 => GetResource<GridLength>(Grid_Column_5_5Key);

        public static GridLength Grid_Column_6 => GetResource<GridLength>(Grid_Column_6Key);

        public static GridLength Grid_Column_6_5 => GetResource<GridLength>(Grid_Column_6_5Key);

        public static GridLength Grid_Column_7 => GetResource<GridLength>(Grid_Column_7Key);

        public static GridLength Grid_Column_7_5 => GetResource<GridLength>(Grid_Column_7_5Key);

        public static GridLength Grid_Column_8 => GetResource<GridLength>(Grid_Column_8Key);

        public static GridLength Grid_Column_9 => GetResource<GridLength>(Grid_Column_9Key);

        /// <summary>
        /// 4 × GetBaseUnit as a pixel GridLength, and 4 whenever no usable main panel exists.
        /// </summary>
        public static GridLength Grid_DynamicMargin_Normal => GetResource<GridLength>(Grid_DynamicMargin_NormalKey);

        /// <summary>
        /// One row as a pixel GridLength, taken from the current main panel height on each read.
        /// </summary>
        public static GridLength Grid_Row => GetResource<GridLength>(Grid_RowKey);

        public static GridLength Grid_Row_0_15 => GetResource<GridLength>(Grid_Row_0_15Key);

        public static GridLength Grid_Row_0_2 => GetResource<GridLength>(Grid_Row_0_2Key);

        public static GridLength Grid_Row_0_25 => GetResource<GridLength>(Grid_Row_0_25Key);

        public static GridLength Grid_Row_0_4 => GetResource<GridLength>(Grid_Row_0_4Key);

        public static GridLength Grid_Row_0_5 => GetResource<GridLength>(Grid_Row_0_5Key);

        public static GridLength Grid_Row_0_75 => GetResource<GridLength>(Grid_Row_0_75Key);

        public static GridLength Grid_Row_1_25 => GetResource<GridLength>(Grid_Row_1_25Key);

        public static GridLength Grid_Row_1_5 => GetResource<GridLength>(Grid_Row_1_5Key);

        public static GridLength Grid_Row_1_75 => GetResource<GridLength>(Grid_Row_1_75Key);

        public static GridLength Grid_Row_10 => GetResource<GridLength>(Grid_Row_10Key);

        public static GridLength Grid_Row_2 => GetResource<GridLength>(Grid_Row_2Key);

        public static GridLength Grid_Row_2_5 => GetResource<GridLength>(Grid_Row_2_5Key);

        public static GridLength Grid_Row_3 => GetResource<GridLength>(Grid_Row_3Key);

        public static GridLength Grid_Row_4 => GetResource<GridLength>(Grid_Row_4Key);

        /// <summary>
        /// Measured in parts of screen height
        /// </summary>
        public static GridLength Grid_Row_5 => GetResource<GridLength>(Grid_Row_5Key);

        public static GridLength Grid_Row_5_5 => GetResource<GridLength>(Grid_Row_5_5Key);

        public static GridLength Grid_Row_6 => GetResource<GridLength>(Grid_Row_6Key);

        public static GridLength Grid_Row_6_5 => GetResource<GridLength>(Grid_Row_6_5Key);

        public static GridLength Grid_Row_7 => GetResource<GridLength>(Grid_Row_7Key);

        public static GridLength Grid_Row_7_5 => GetResource<GridLength>(Grid_Row_7_5Key);

        public static GridLength Grid_Row_8 => GetResource<GridLength>(Grid_Row_8Key);

        public static GridLength Grid_Row_9 => GetResource<GridLength>(Grid_Row_9Key);

        public static GridLength Grid_Row_9_5 => GetResource<GridLength>(Grid_Row_9_5Key);

        /// <summary>
        /// Resolved through a Size key ("*250"), so this column width scales with panel height, not
        /// with panel width.
        /// </summary>
        public static GridLength KdsByProductsView_StatusColumn_Width => GetResource<GridLength>(KdsByProductsView_StatusColumn_WidthKey);

        public static GridLength OrderEditView_AmountColumn_Width => GetResource<GridLength>(OrderEditView_AmountColumn_WidthKey);

        public static GridLength OrderEditView_PriceColumn_Width => GetResource<GridLength>(OrderEditView_PriceColumn_WidthKey);

        #endregion
        
        /// <summary>
        /// A missing key gives default(T): null for brushes and font families and 0 for doubles.
        /// The unboxing cast needs the stored value to be exactly T, so a key holding a GridLength
        /// read as double throws InvalidCastException.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return Resources.TryGetValue(key, out IThemeResource resource) ? (T)resource.GetValue(Resources) : default(T);
        }

        /// <summary>
        /// The ratio of the main panel's current height to 768; '*' values are multiplied by it. It
        /// returns 1 when the main window is not an IMainWindow, has no MainPanel, or the panel
        /// height is below 100 or NaN, since the negated &gt;= test is also false for NaN. A 960 px
        /// panel gives 1.25, so "*14" becomes 17.5, which rounds to 18. Width is never used.
        /// </summary>
        private static double GetBaseUnit()
        {
            const double BaseResolution = DefaultWindowHeight;

            IMainWindow window = Application.Current.MainWindow as IMainWindow;
            if (window == null || window.MainPanel == null || !(window.MainPanel.ActualHeight >= SaneSize))
            {
                return 1;
            }

            return window.MainPanel.ActualHeight / BaseResolution;
        }

        /// <summary>
        /// Measured in parts of screen height
        /// </summary>
        private static double GetRowHeight()
        {
            // Design mode and a missing main window both use the default height, without reading
            // the window.
            double height = IsInDesignModeStatic || Application.Current.MainWindow == null
                ? DefaultWindowHeight
                : ((IMainWindow)Application.Current.MainWindow).MainPanel.ActualHeight;

            // Heights of 100 or less fall back to 768. At 1080 that gives (1080 − 6) / 11 ≈ 97.64
            // per row, and at the fallback 762 / 11 ≈ 69.27. Nothing is rounded here;
            // GridSizeResource rounds after multiplying.
            return ((height > SaneSize ? height : DefaultWindowHeight) - WindowHeightReserved) / RowsCount;
        }

        /// <summary>
        /// Same scheme as GetRowHeight, applied to the width, with 13 px reserved and 10 columns.
        /// </summary>
        private static double GetColumnWidth()
        {
            double width = IsInDesignModeStatic || Application.Current.MainWindow == null
                ? DefaultWindowWidth
                : ((IMainWindow)Application.Current.MainWindow).MainPanel.ActualWidth;

            // At 1920, (1920 − 13) / 10 = 190.7; at the fallback, (1024 − 13) / 10 = 101.1. A
            // width of 100 or less uses the 1024 fallback.
            return ((width > SaneSize ? width : DefaultWindowWidth) - WindowWidthReserved) / ColumnsCount;
        }
    }
}
