/*
 * Turns kitchen display styling XML into typed WPF values and writes them into the application's
 * resource dictionary under keys built as "Kds" + item name + property suffix. Parser reads one
 * XML tree in layers. First come the named color, font size and thickness definitions, then the
 * panel and text styles that reference them, then the backgrounds, panels, texts, grid and scale
 * entries that pick styles. The result is a KitchenResources made of per-section Resources<T>
 * maps. EnsureResourcesLoaded is the entry point: its first call parses the embedded defaults plus
 * an optional override file in a Resources folder under the entry assembly's directory and applies
 * their merge, and later calls re-read the override file and push only values that changed. The
 * static fields defaultResources, overridenResources and resourceFileLastChangeTime carry that
 * state between calls, and GetResource reads values back by full key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using log4net;
using JetBrains.Annotations;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.Resources
{
	/// <summary>Менеджер ресурсов кухни</summary>
	public static class KitchenResourceManager
	{
		#region Nested types

		/// <summary>
		/// Raised for any invalid content in a resource XML. LoadOverridenResourcesFromFile catches
		/// it to log and ignore a bad override file, while a failure in the embedded defaults
		/// propagates out of EnsureResourcesLoaded.
		/// </summary>
		private sealed class ResourcesParseException : Exception
		{
			public ResourcesParseException(string message) : base(message)
			{
			}

			public ResourcesParseException(string message, Exception innerException) : base(message, innerException)
			{
			}
		}

		/// <summary>
		/// Map from item name to one typed property value. Merge and Diff never modify either
		/// operand but build a new instance, and ApplyTo writes each entry under Kds + name +
		/// suffix.
		/// </summary>
		internal sealed class Resources<T>
		{
			private readonly IDictionary<string, T> values;

			/// <summary>
			/// Stores the given dictionary reference rather than a copy, so the instance reflects
			/// that dictionary's contents.
			/// </summary>
			internal Resources(IDictionary<string, T> values)
			{
				this.values = values;
			}

			/// <summary>
			/// Keeps exactly this instance's key set, taking the argument's value where it has the
			/// key and this side's value otherwise; keys present only in the argument are dropped.
			/// Example: {A:Red, B:Blue} merged with {B:Green, C:Black} gives {A:Red, B:Green}.
			/// Defaults are always the left operand, so an override file can change existing names
			/// but never add new ones.
			/// </summary>
			internal Resources<T> Merge(Resources<T> resources)
			{
				var values = new Dictionary<string, T>(this.values.Count);
				foreach (var value in this.values)
				{
					T mergeValue;
					if (!resources.values.TryGetValue(value.Key, out mergeValue))
					{
						mergeValue = value.Value;
					}
					values.Add(value.Key, mergeValue);
				}
				return new Resources<T>(values);
			}

			/// <summary>
			/// Yields the changes needed to move from this instance to the argument: only keys
			/// found in both whose values differ under EqualityComparer&lt;T&gt;.Default, carrying
			/// the argument's value. Example: {A:Red, B:Blue} diffed against {A:Red, B:Green,
			/// C:Black} gives {B:Green}; a key missing on either side produces nothing, so the
			/// result may be empty.
			/// </summary>
			internal Resources<T> Diff(Resources<T> resources)
			{
				var values = new Dictionary<string, T>();
				var comparer = EqualityComparer<T>.Default;
				foreach (var value in this.values)
				{
					T diffValue;
					if (resources.values.TryGetValue(value.Key, out diffValue) && !comparer.Equals(diffValue, value.Value))
					{
						values.Add(value.Key, diffValue);
					}
				}
				return new Resources<T>(values);
			}

			/// <summary>
			/// Stores raw values, overwriting any existing entry with the same key. Example: key
			/// Main with suffix Color is written as KdsMainColor; grid and scale entries use the
			/// empty key, giving keys such as KdsColumnsCount.
			/// </summary>
			internal void ApplyTo(IDictionary dictionary, string suffix)
			{
				foreach (var value in values)
				{
					dictionary[ResourcePrefix + value.Key + suffix] = value.Value;
				}
			}

			/// <summary>
			/// Same key scheme, but each stored object is whatever the cache's indexer returns for
			/// the value; this is how colors become SolidColorBrush objects and how value types go
			/// through identity caches.
			/// </summary>
			internal void ApplyTo<TResource>(IDictionary dictionary, string suffix, Cache<T, TResource> cache)
			{
				foreach (var value in values)
				{
					dictionary[ResourcePrefix + value.Key + suffix] = cache[value.Value];
				}
			}
		}

		/// <summary>
		/// Background colors per name, written with the Color suffix as brushes; the private
		/// constructor only wraps results of Merge and Diff.
		/// </summary>
		internal sealed class BackgroundResources
		{
			private readonly Resources<Color> colors;

			private BackgroundResources(Resources<Color> colors)
			{
				this.colors = colors;
			}

			internal BackgroundResources(BackgroundProperties properties)
			{
				Contract.Requires(properties != null);

				colors = new Resources<Color>(properties.Colors);
			}

			internal BackgroundResources Merge(BackgroundResources resources)
			{
				return new BackgroundResources(colors.Merge(resources.colors));
			}

			internal BackgroundResources Diff(BackgroundResources resources)
			{
				return new BackgroundResources(colors.Diff(resources.colors));
			}

			internal void ApplyTo(IDictionary dictionary, Cache<Color, SolidColorBrush> brushesCache)
			{
				colors.ApplyTo(dictionary, ColorAttribute, brushesCache);
			}
		}

		/// <summary>
		/// Three parallel name maps for panels: background color, border color and border
		/// thickness. Merge, Diff and ApplyTo act on each map independently, so a Diff can carry a
		/// changed border color for a name without its unchanged thickness.
		/// </summary>
		internal sealed class PanelResources
		{
			private readonly Resources<Color> backgroundColors;
			private readonly Resources<Color> borderColors;
			private readonly Resources<Thickness> borderThicknesses;

			private PanelResources(
				Resources<Color> backgroundColors,
				Resources<Color> borderColors,
				Resources<Thickness> borderThicknesses)
			{
				this.backgroundColors = backgroundColors;
				this.borderColors = borderColors;
				this.borderThicknesses = borderThicknesses;
			}

			internal PanelResources(PanelProperties properties)
			{
				Contract.Requires(properties != null);

				backgroundColors = new Resources<Color>(properties.BackgroundColors);
				borderColors = new Resources<Color>(properties.BorderColors);
				borderThicknesses = new Resources<Thickness>(properties.BorderThicknesses);
			}

			internal PanelResources Merge(PanelResources resources)
			{
				return new PanelResources(
					backgroundColors.Merge(resources.backgroundColors),
					borderColors.Merge(resources.borderColors),
					borderThicknesses.Merge(resources.borderThicknesses));
			}

			internal PanelResources Diff(PanelResources resources)
			{
				return new PanelResources(
					backgroundColors.Diff(resources.backgroundColors),
					borderColors.Diff(resources.borderColors),
					borderThicknesses.Diff(resources.borderThicknesses));
			}

			internal void ApplyTo(IDictionary dictionary, Cache<Color, SolidColorBrush> brushesCache)
			{
				backgroundColors.ApplyTo(dictionary, BackgroundColorAttribute, brushesCache);
				borderColors.ApplyTo(dictionary, BorderColorAttribute, brushesCache);
				// Thickness values pass through an identity cache and are stored as boxed values
				// without conversion, while both color maps share the caller's brush cache.
				borderThicknesses.ApplyTo(
					dictionary,
					BorderThicknessAttribute,
					new Cache<Thickness, object>(value => value));
			}
		}

		/// <summary>
		/// Five parallel name maps for text: font color, weight, style, decorations and size, each
		/// merged, diffed and applied on its own like the panel maps.
		/// </summary>
		internal sealed class TextResources
		{
			private readonly Resources<Color> fontColors;
			private readonly Resources<FontWeight> fontWeights;
			private readonly Resources<FontStyle> fontStyles;
			private readonly Resources<TextDecorationCollection> textDecorations;
			private readonly Resources<double> fontSizes;

			private TextResources(
				Resources<Color> fontColors,
				Resources<FontWeight> fontWeights,
				Resources<FontStyle> fontStyles,
				Resources<TextDecorationCollection> textDecorations,
				Resources<double> fontSizes)
			{
				this.fontColors = fontColors;
				this.fontWeights = fontWeights;
				this.fontStyles = fontStyles;
				this.textDecorations = textDecorations;
				this.fontSizes = fontSizes;
			}

			internal TextResources(TextProperties properties)
			{
				Contract.Requires(properties != null);

				fontColors = new Resources<Color>(properties.FontColors);
				fontWeights = new Resources<FontWeight>(properties.FontWeights);
				fontStyles = new Resources<FontStyle>(properties.FontStyles);
				textDecorations = new Resources<TextDecorationCollection>(properties.TextDecorations);
				fontSizes = new Resources<double>(properties.FontSizes);
			}

			internal TextResources Merge(TextResources resources)
			{
				return new TextResources(
					fontColors.Merge(resources.fontColors),
					fontWeights.Merge(resources.fontWeights),
					fontStyles.Merge(resources.fontStyles),
					textDecorations.Merge(resources.textDecorations),
					fontSizes.Merge(resources.fontSizes));
			}

			internal TextResources Diff(TextResources resources)
			{
				return new TextResources(
				fontColors.Diff(resources.fontColors),
				fontWeights.Diff(resources.fontWeights),
				fontStyles.Diff(resources.fontStyles),
				textDecorations.Diff(resources.textDecorations),
				fontSizes.Diff(resources.fontSizes));
			}

			internal void ApplyTo(IDictionary dictionary, Cache<Color, SolidColorBrush> brushesCache)
			{
				fontColors.ApplyTo(dictionary, FontColorAttribute, brushesCache);
				// FontWeight and FontStyle go through identity caches, so they are stored as boxed
				// values under their keys.
				fontWeights.ApplyTo(dictionary, FontWeightAttribute, new Cache<FontWeight, object>(value => value));
				fontStyles.ApplyTo(dictionary, FontStyleAttribute, new Cache<FontStyle, object>(value => value));
				// Text decorations use the overload with no cache and are stored as the parsed
				// collection objects themselves.
				textDecorations.ApplyTo(dictionary, TextDecorationAttribute);
				fontSizes.ApplyTo(
					dictionary,
					FontSizeAttribute,
					new Cache<double, object>(value => value));
			}
		}

		/// <summary>
		/// Holds one entry under the empty key for columns and one for rows, so the written keys
		/// are exactly KdsColumnsCount and KdsRowsCount. Its Merge takes the two maps directly;
		/// KitchenResources.Merge passes the other instance's public fields.
		/// </summary>
		internal sealed class GridResources
		{
			public readonly Resources<int> columnsCount;
			public readonly Resources<int> rowsCount;

			internal GridResources(Resources<int> columnsNumber, Resources<int> rowsNumber)
			{
				columnsCount = columnsNumber;
				rowsCount = rowsNumber;
			}

			internal GridResources(GridProperties properties)
			{
				// The single empty-key entry per map is what lets Merge and Diff treat grid counts
				// like any other named value.
				columnsCount = new Resources<int>(new Dictionary<string, int>{{string.Empty, properties.ColumnsCount}});
				rowsCount = new Resources<int>(new Dictionary<string, int> { { string.Empty, properties.RowsCount } });
			}

			/// <summary>
			/// Both sides hold only the empty key, so the result takes the argument's counts:
			/// defaults {"":1} merged with an override {"":3} yield 3 columns.
			/// </summary>
			internal GridResources Merge(Resources<int> columns, Resources<int> rows)
			{
				return new GridResources(columnsCount.Merge(columns), rowsCount.Merge(rows));
			}

			internal GridResources Diff(GridResources resources)
			{
				return new GridResources(columnsCount.Diff(resources.columnsCount), rowsCount.Diff(resources.rowsCount));
			}

			internal void ApplyTo(IDictionary dictionary)
			{
				columnsCount.ApplyTo(dictionary, ColumnsCountAttribute);
				rowsCount.ApplyTo(dictionary, RowsCountAttribute);
			}
		}

		/// <summary>
		/// A single item factor under the empty key, written as KdsItemFactor; Merge takes the
		/// other map directly, as in GridResources.
		/// </summary>
		internal sealed class ScaleResources
		{
			public readonly Resources<double> itemFactor;

			internal ScaleResources(Resources<double> itemFactorValue)
			{
				itemFactor = itemFactorValue;
			}

			internal ScaleResources(ScaleProperties properties)
			{
				itemFactor = new Resources<double>(new Dictionary<string, double> { { string.Empty, properties.ItemFactor } });
			}

			internal ScaleResources Merge(Resources<double> itemFactorValue)
			{
				return new ScaleResources(itemFactor.Merge(itemFactorValue));
			}

			internal ScaleResources Diff(ScaleResources resources)
			{
				return new ScaleResources(itemFactor.Diff(resources.itemFactor));
			}

			internal void ApplyTo(IDictionary dictionary)
			{
				itemFactor.ApplyTo(dictionary, ItemScaleFactorAttribute);
			}
		}

		/// <summary>
		/// The whole parsed resource set: one background section, simple and status-dependent
		/// variants of panels and texts, grid and scale. Merge and Diff pair each section with the
		/// same section of the argument.
		/// </summary>
		internal sealed class KitchenResources
		{
			private readonly BackgroundResources backgroundResources;
			private readonly PanelResources simplePanelResources;
			private readonly PanelResources statusDependentPanelResources;
			private readonly TextResources simpleTextResources;
			private readonly TextResources statusDependentTextResources;
			private readonly GridResources gridResources;
			private readonly ScaleResources scaleResources;

			internal KitchenResources(
				BackgroundResources backgroundResources,
				PanelResources simplePanelResources,
				PanelResources statusDependentPanelResources,
				TextResources simpleTextResources,
				TextResources statusDependentTextResources,
				GridResources gridResources,
				ScaleResources scaleResources)
			{
				// The Contract statements state the non-null preconditions; the explicit checks
				// below throw ArgumentNullException whether or not contract checking is compiled
				// in.
				Contract.Requires(backgroundResources != null);
				Contract.Requires(simplePanelResources != null);
				Contract.Requires(statusDependentPanelResources != null);
				Contract.Requires(simpleTextResources != null);
				Contract.Requires(statusDependentTextResources != null);
				Contract.Requires(backgroundResources != null);
				Contract.Requires(gridResources != null);
				Contract.Requires(scaleResources != null);

				if (backgroundResources == null) throw new ArgumentNullException("backgroundResources");
				if (simplePanelResources == null) throw new ArgumentNullException("simplePanelResources");
				if (statusDependentPanelResources == null) throw new ArgumentNullException("statusDependentPanelResources");
				if (simpleTextResources == null) throw new ArgumentNullException("simpleTextResources");
				if (statusDependentTextResources == null) throw new ArgumentNullException("statusDependentTextResources");
				if (gridResources == null) throw new ArgumentNullException("gridResources");
				if (scaleResources == null) throw new ArgumentNullException("scaleResources");

				this.backgroundResources = backgroundResources;
				this.simplePanelResources = simplePanelResources;
				this.statusDependentPanelResources = statusDependentPanelResources;
				this.simpleTextResources = simpleTextResources;
				this.statusDependentTextResources = statusDependentTextResources;
				this.gridResources = gridResources;
				this.scaleResources = scaleResources;
			}

			internal KitchenResources Merge(KitchenResources resources)
			{
				return new KitchenResources(
					backgroundResources.Merge(resources.backgroundResources),
					simplePanelResources.Merge(resources.simplePanelResources),
					statusDependentPanelResources.Merge(resources.statusDependentPanelResources),
					simpleTextResources.Merge(resources.simpleTextResources),
					statusDependentTextResources.Merge(resources.statusDependentTextResources),
					gridResources.Merge(resources.gridResources.columnsCount, resources.gridResources.rowsCount),
					scaleResources.Merge(resources.scaleResources.itemFactor));
			}

			internal KitchenResources Diff(KitchenResources resources)
			{
				return new KitchenResources(
				backgroundResources.Diff(resources.backgroundResources),
				simplePanelResources.Diff(resources.simplePanelResources),
				statusDependentPanelResources.Diff(resources.statusDependentPanelResources),
				simpleTextResources.Diff(resources.simpleTextResources),
				statusDependentTextResources.Diff(resources.statusDependentTextResources),
				gridResources.Diff(resources.gridResources),
				scaleResources.Diff(resources.scaleResources));
			}

			internal void ApplyTo(IDictionary dictionary)
			{
				// One brush cache is created per apply pass and shared by every color section, so
				// any reuse it performs spans backgrounds, panels and texts within this call but
				// not across calls.
				var brushesCache = new Cache<Color, SolidColorBrush>(color => new SolidColorBrush(color));

				// Sections are written in this order into one dictionary. If two sections produce
				// the same key, e.g. a simple panel named like a status-dependent entry, the later
				// write replaces the earlier one.
				backgroundResources.ApplyTo(dictionary, brushesCache);
				simplePanelResources.ApplyTo(dictionary, brushesCache);
				statusDependentPanelResources.ApplyTo(dictionary, brushesCache);
				simpleTextResources.ApplyTo(dictionary, brushesCache);
				statusDependentTextResources.ApplyTo(dictionary, brushesCache);
				gridResources.ApplyTo(dictionary);
				scaleResources.ApplyTo(dictionary);
			}
		}

		/// <summary>
		/// Named primitive values from the definition elements, looked up through ParseReference
		/// when styles name a color, font size or thickness.
		/// </summary>
		private sealed class Definitions
		{
			private readonly Dictionary<string, Color> colors;
			private readonly Dictionary<string, double> fontSizes;
			private readonly Dictionary<string, Thickness> thicknesses;

			internal Definitions(
				Dictionary<string, Color> colors,
				Dictionary<string, double> fontSizes,
				Dictionary<string, Thickness> thicknesses)
			{
				this.colors = colors;
				this.fontSizes = fontSizes;
				this.thicknesses = thicknesses;
			}

			internal Dictionary<string, Color> Colors
			{
				get
				{
					return colors;
				}
			}

			internal Dictionary<string, double> FontSizes
			{
				get
				{
					return fontSizes;
				}
			}

			internal Dictionary<string, Thickness> Thicknesses
			{
				get
				{
					return thicknesses;
				}
			}
		}

		/// <summary>
		/// Collector that the parser fills one name at a time; Names exposes the live key
		/// collection that ParseNameAttribute checks for duplicates.
		/// </summary>
		internal sealed class BackgroundProperties
		{
			private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

			internal ICollection<string> Names
			{
				get
				{
					return colors.Keys;
				}
			}

			internal IDictionary<string, Color> Colors
			{
				get
				{
					return colors.AsReadOnly();
				}
			}

			internal void Add(string name, Color color)
			{
				// The parser checks uniqueness before calling; in any case Dictionary.Add throws
				// ArgumentException for a repeated name.
				Contract.Requires(!Names.Contains(name));

				colors.Add(name, color);
			}
		}

		/// <summary>
		/// Add fills all three dictionaries together, keeping them on one key set; Names reports
		/// the background-color keys as that set.
		/// </summary>
		internal sealed class PanelProperties
		{
			private readonly Dictionary<string, Color> backgroundColors = new Dictionary<string, Color>();
			private readonly Dictionary<string, Color> borderColors = new Dictionary<string, Color>();
			private readonly Dictionary<string, Thickness> borderThicknesses = new Dictionary<string, Thickness>();

			internal ICollection<string> Names
			{
				get
				{
					return backgroundColors.Keys;
				}
			}

			internal IDictionary<string, Color> BackgroundColors
			{
				get
				{
					return backgroundColors.AsReadOnly();
				}
			}

			internal IDictionary<string, Color> BorderColors
			{
				get
				{
					return borderColors.AsReadOnly();
				}
			}

			internal IDictionary<string, Thickness> BorderThicknesses
			{
				get
				{
					return borderThicknesses.AsReadOnly();
				}
			}

			internal void Add(string name, Color backgroundColor, Color borderColor, Thickness borderThickness)
			{
				Contract.Requires(!Names.Contains(name));

				backgroundColors.Add(name, backgroundColor);
				borderColors.Add(name, borderColor);
				borderThicknesses.Add(name, borderThickness);
			}
		}

		/// <summary>
		/// Five dictionaries filled together by Add on one key set. The simple and status-dependent
		/// text parsers read a style's five values by its name from these.
		/// </summary>
		internal sealed class TextProperties
		{
			private readonly Dictionary<string, Color> fontColors = new Dictionary<string, Color>();
			private readonly Dictionary<string, FontWeight> fontWeights = new Dictionary<string, FontWeight>();
			private readonly Dictionary<string, FontStyle> fontStyles = new Dictionary<string, FontStyle>();
			private readonly Dictionary<string, TextDecorationCollection> textDecorations = new Dictionary<string, TextDecorationCollection>();
			private readonly Dictionary<string, double> fontSizes = new Dictionary<string, double>();

			internal ICollection<string> Names
			{
				get
				{
					return fontColors.Keys;
				}
			}

			internal IDictionary<string, Color> FontColors
			{
				get
				{
					return fontColors;
				}
			}

			internal IDictionary<string, FontWeight> FontWeights
			{
				get
				{
					return fontWeights;
				}
			}

			internal IDictionary<string, FontStyle> FontStyles
			{
				get
				{
					return fontStyles;
				}
			}

			internal IDictionary<string, TextDecorationCollection> TextDecorations
			{
				get
				{
					return textDecorations;
				}
			}

			internal IDictionary<string, double> FontSizes
			{
				get
				{
					return fontSizes;
				}
			}

			internal void Add(
				string name,
				Color fontColor,
				FontWeight fontWeight,
				FontStyle fontStyle,
				TextDecorationCollection textDecoration,
				double fontSize)
			{
				Contract.Requires(!Names.Contains(name));

				fontColors.Add(name, fontColor);
				fontWeights.Add(name, fontWeight);
				fontStyles.Add(name, fontStyle);
				textDecorations.Add(name, textDecoration);
				fontSizes.Add(name, fontSize);
			}
		}

		/// <summary>
		/// Holds the counts from the last Add call; Add overwrites rather than accumulates, so with
		/// several Grid elements the last one wins.
		/// </summary>
		internal sealed class GridProperties
		{
			private int columnsCount;
			private int rowsCount;

			public int ColumnsCount
			{
				get { return columnsCount; }
			}
			public int RowsCount
			{
				get { return rowsCount; }
			}

			internal void Add(int columnsNumber, int rowsNumber)
			{
				columnsCount = columnsNumber;
				rowsCount = rowsNumber;
			}
		}

		/// <summary>
		/// Holds the factor from the last Add call, so with several Scale elements the last one
		/// wins.
		/// </summary>
		internal sealed class ScaleProperties
		{
			private double itemFactor;

			public double ItemFactor
			{
				get { return itemFactor; }
			}

			internal void Add(double itemFactorValue)
			{
				itemFactor = itemFactorValue;
			}
		}
		#endregion Nested types

		#region Constants

		/// <summary>
		/// Top-level section element names. Parser looks elements up by these exact strings, so
		/// they are case-sensitive and must carry no namespace.
		/// </summary>
		private const string ColorDefinitionElement = "ColorDefinition";
		private const string FontSizeDefinitionElement = "FontSizeDefinition";
		private const string ThicknessDefinitionElement = "ThicknessDefinition";
		private const string PanelStyleElement = "PanelStyle";
		private const string TextStyleElement = "TextStyle";
		private const string BackgroundElement = "Background";
		private const string SimplePanelElement = "SimplePanel";
		private const string SimpleTextElement = "SimpleText";
		private const string Grid = "Grid";
		private const string Scale = "Scale";
		private const string StatusDependentPanelElement = "StatusDependentPanel";
		private const string StatusDependentTextElement = "StatusDependentText";
		/// <summary>
		/// Child element names allowed inside StatusDependentPanel and StatusDependentText;
		/// InProgress produces four style variants, Completed one.
		/// </summary>
		private const string StatusDependentChildElementInProgress = "InProgress";
		private const string StatusDependentChildElementCompleted = "Completed";
		private const string NameAttribute = "Name";
		private const string StyleAttribute = "Style";
		private const string NormalStyleAttribute = "NormalStyle";
		private const string VipStyleAttribute = "VipStyle";
		private const string SoftOverdueStyleAttribute = "SoftOverdueStyle";
		private const string HardOverdueStyleAttribute = "HardOverdueStyle";
		private const string ColorAttribute = "Color";
		/// <summary>
		/// The internal suffix constants serve both as XML attribute names and as the trailing part
		/// of resource keys. Renaming one changes both the accepted XML and the keys under which
		/// values appear in the application resources.
		/// </summary>
		internal const string FontSizeAttribute = "FontSize";
		private const string ThicknessAttribute = "Thickness";
		internal const string BackgroundColorAttribute = "BackgroundColor";
		internal const string BorderColorAttribute = "BorderColor";
		internal const string BorderThicknessAttribute = "BorderThickness";
		internal const string FontColorAttribute = "FontColor";
		internal const string FontWeightAttribute = "FontWeight";
		internal const string FontStyleAttribute = "FontStyle";
		internal const string TextDecorationAttribute = "TextDecoration";
		private const string ColumnsCountAttribute = "ColumnsCount";
		private const string RowsCountAttribute = "RowsCount";
		private const string ItemScaleFactorAttribute = "ItemFactor";

		/// <summary>
		/// Prepended to every key written by ApplyTo; GetResource expects names that already carry
		/// it.
		/// </summary>
		internal const string ResourcePrefix = "Kds";

		/// <summary>
		/// Appended to a status-dependent entry name for the three non-normal InProgress variants.
		/// They sit between the name and the property suffix, giving keys like
		/// KdsOrder_Cooking_VipBackgroundColor.
		/// </summary>
		private const string VipSuffix = "_Vip";
		private const string SoftOverdueSuffix = "_SoftOverdue";
		private const string HardOverdueSuffix = "_HardOverdue";

		#endregion Constants

		/// <summary>
		/// Sentinel meaning no timestamp is recorded; it is also the value File.GetLastWriteTimeUtc
		/// reports for a path that does not exist.
		/// </summary>
		private static readonly DateTime DefaultTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Resolved once in the static constructor; every reload checks this same path.
		/// </summary>
		private static readonly string ResourcesOverrideFileName;

		static KitchenResourceManager()
		{
			// With no entry assembly the relative path is resolved against the process's current
			// directory at each file access.
			var assembly = Assembly.GetEntryAssembly();
			// для окон запущенных не из exe-файла приложения ищем файл в корневой папке запущенного assembly
			ResourcesOverrideFileName = assembly == null
				? @".\Resources\KitchenResources.xml"
				: Path.Combine(
					Path.GetDirectoryName(assembly.Location),
					@"Resources\KitchenResources.xml");
		}

		private static ILog log;

		/// <summary>
		/// Created on first use; in this class it is read only on error paths.
		/// </summary>
		private static ILog Log
		{
			get
			{
				Contract.Ensures(log != null);

				return log ?? (log = LogFactory.Instance.GetLogger(typeof(KitchenResourceManager)));
			}
		}

		/// <summary>
		/// Application.Current.Resources is read afresh on each access, so writes target whatever
		/// application object is current at call time.
		/// </summary>
		private static ResourceDictionary AppResources
		{
			get
			{
				Contract.Ensures(Contract.Result<ResourceDictionary>() != null);

				return Application.Current.Resources;
			}
		}

		#region Resources loading

		/// <summary>
		/// defaultResources doubles as the loaded flag for EnsureResourcesLoaded.
		/// overridenResources holds the last parsed override set, unmerged, or null when there is
		/// none or it failed to load.
		/// </summary>
		private static KitchenResources defaultResources;
		private static KitchenResources overridenResources;

		/// <summary>
		/// Parses the XML embedded in this assembly under the given manifest name. Parse errors
		/// propagate as ResourcesParseException, since no defaults means nothing to apply.
		/// </summary>
		private static KitchenResources LoadDefaultResources()
		{
			XElement xml;
			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IxteMex.Common.Ui.Resources.DefaultKitchenResources.xml"))
			{
				// GetManifestResourceStream returns null for an unknown name, which would make
				// XmlReader.Create fail.
				Contract.Assume(stream != null);
				using (var reader = XmlReader.Create(stream))
				{
					xml = XElement.Load(reader);
				}
			}
			return Parser.ParseResources(xml);
		}

		/// <summary>
		/// Can be called repeatedly to pick up edits to the override file. After the first full
		/// apply it touches the application resources only when the override set changed, and then
		/// writes only keys whose effective value differs.
		/// </summary>
		public static void EnsureResourcesLoaded()
		{
			// Dispatcher access is verified before any static field or application resource is
			// touched, since none of that state is locked.
			UiDispatcher.VerifyAccess();

			// On the first call, or on a retry after the embedded defaults failed to parse, the
			// field is still null because it is assigned only on success; the complete merged set
			// is then applied so every default key gets a value.
			if (defaultResources == null)
			{
				defaultResources = LoadDefaultResources();
				overridenResources = LoadOverridenResourcesFromFile();
				// Merging keeps the default key set and overlays override values: a default
				// Main=White with an override Main=Black writes Black.
				var resources = overridenResources == null ? defaultResources : defaultResources.Merge(overridenResources);
				ApplyResources(resources);
			}
			else
			{
				// The old reference is captured first. LoadOverridenResourcesFromFile returns the
				// current overridenResources object itself when the file's write time is
				// unchanged, so reference identity below means the file was not modified.
				var oldOverridenResources = overridenResources;
				overridenResources = LoadOverridenResourcesFromFile();

				if (oldOverridenResources == null)
				{
					// Until now only defaults were applied, so diffing the defaults against the
					// new override writes just the names whose override value differs, e.g. Main
					// going from White to Black.
					if (overridenResources != null) // переопределенных ресурсов не было -- появились
					{
						// добавляем переопределенные ресурсы
						var resources = defaultResources.Diff(overridenResources);
						ApplyResources(resources);
					}
				}
				else
				{
					// Reversed diff: keys in the old override that differ from the defaults get
					// their default values back, restoring every name the old file had changed.
					if (overridenResources == null) // переопределенные ресурсы были -- удалились
					{
						// удаляем переопределенные ресурсы
						var resources = oldOverridenResources.Diff(defaultResources);
						ApplyResources(resources);
					}
					else if (!ReferenceEquals(oldOverridenResources, overridenResources))
					{
						// пересчитываем переопределенные ресурсы
						var oldResources = defaultResources.Merge(oldOverridenResources);
						var newResources = defaultResources.Merge(overridenResources);
						// Both effective sets are merged onto the defaults and so share the
						// default key set; the diff writes only names whose effective value
						// changed between the old and new file. When the file is unchanged the
						// references match and nothing is written.
						var resources = oldResources.Diff(newResources);
						ApplyResources(resources);
					}
				}
			}
		}

		/// <summary>
		/// The writes are wrapped in BeginInit/EndInit of the application ResourceDictionary, and
		/// the finally block makes EndInit run even if a write throws, so the dictionary is not
		/// left inside an initialization block.
		/// </summary>
		private static void ApplyResources(KitchenResources resources)
		{
			var appResources = AppResources;

			appResources.BeginInit();
			try
			{
				resources.ApplyTo(appResources);
			}
			finally
			{
				appResources.EndInit();
			}
		}

		/// <summary>
		/// Write time of the override file at its last read attempt. It is set before parsing, so a
		/// file that fails to parse is not re-read until its write time changes.
		/// </summary>
		private static DateTime resourceFileLastChangeTime = DefaultTime;

		/// <summary>
		/// Returns null when the file is absent, unreadable or invalid, and the current
		/// overridenResources object when the write time matches the last seen one. Otherwise it
		/// returns a freshly parsed set. Load and parse failures are logged and swallowed, so a
		/// broken override file only makes the caller fall back to defaults.
		/// </summary>
		private static KitchenResources LoadOverridenResourcesFromFile()
		{
			if (!File.Exists(ResourcesOverrideFileName))
			{
				return null;
			}

			DateTime time;
			try
			{
				time = File.GetLastWriteTimeUtc(ResourcesOverrideFileName);
			}
			catch (UnauthorizedAccessException e)
			{
				Log.Error("Getting last write time of kitchen resource file failed", e);
				// Resetting the timestamp makes the next call, once access works again, go through
				// a full reload.
				resourceFileLastChangeTime = DefaultTime;
				return null;
			}

			if (time == resourceFileLastChangeTime)
			{
				return overridenResources;
			}
			resourceFileLastChangeTime = time;

			XElement xml;
			try
			{
				xml = XElement.Load(ResourcesOverrideFileName);
			}
			catch (FileNotFoundException)
			{
				// Covers the file disappearing between the existence check and the load; treated
				// like no file, without logging.
				return null;
			}
			catch (Exception e)
			{
				Log.Error("Kitchen resource file loading failed", e);
				return null;
			}

			try
			{
				// Only ResourcesParseException is caught here; other exceptions raised while
				// parsing propagate to the caller.
				return Parser.ParseResources(xml);
			}
			catch (ResourcesParseException e)
			{
				Log.Error("Kitchen resource file parsing failed", e);
				return null;
			}
		}
		#endregion Resources loading

		#region Resource access

		/// <param name="name">Имя ресурса</param>
		/// <exception cref="ArgumentNullException">Значение параметра <paramref name="name"/> равно <c>null</c>.</exception>
		internal static object GetResource([NotNull] string name)
		{
			// The name must be the complete key as written by ApplyTo, e.g.
			// KdsOrderBackgroundColor. The Ensures clauses state that the key is present and that
			// the stored object is returned as is.
			Contract.Ensures(Contract.Result<object>() != null);
			Contract.Ensures(AppResources.Contains(name));
			Contract.Ensures(ReferenceEquals(Contract.Result<object>(), AppResources[name]));

			if (name == null) throw new ArgumentNullException("name");

			return AppResources[name];
		}

		#endregion Resource access

		/// <summary>
		/// Static parser with no state of its own: each method takes its inputs as arguments.
		/// Validation failures surface as ResourcesParseException, with ArgumentException from the
		/// value converters wrapped on the way up.
		/// </summary>
		internal static class Parser
		{
			/// <summary>
			/// Groups the root's child elements by section first, so section order in the file does
			/// not matter. It then parses in dependency order: definitions, then styles that
			/// reference definitions, then items that reference styles. Example: a SimplePanel with
			/// Style="Card" needs a PanelStyle named Card, whose BackgroundColor must name a
			/// ColorDefinition.
			/// </summary>
			internal static KitchenResourceManager.KitchenResources ParseResources(System.Xml.Linq.XElement xml)
			{
				var sections = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Xml.Linq.XElement>>(11)
					{
						{ColorDefinitionElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{FontSizeDefinitionElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{ThicknessDefinitionElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{PanelStyleElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{TextStyleElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{BackgroundElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{SimplePanelElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{SimpleTextElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{StatusDependentPanelElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{StatusDependentTextElement, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{Grid, new System.Collections.Generic.List<System.Xml.Linq.XElement>()},
						{Scale, new System.Collections.Generic.List<System.Xml.Linq.XElement>()}
					};

				// An element is skipped if its local name is schema or it lies in the XML Schema
				// namespace, so an inline schema block is not treated as a section; every other
				// child must match a section name.
				var elements = from element in xml.Elements()
							   where element.Name.LocalName != "schema" && element.Name.NamespaceName != "http://www.w3.org/2001/XMLSchema"
							   select element;

				foreach (var element in elements)
				{
					System.Collections.Generic.List<System.Xml.Linq.XElement> section;
					// The lookup uses Name.ToString(), which includes a namespace in braces, so
					// only elements without a namespace can match; anything else, including a
					// misspelled section, aborts the whole parse.
					if (!sections.TryGetValue(element.Name.ToString(), out section))
					{ throw new KitchenResourceManager.ResourcesParseException(System.String.Format("Invalid element '{0}'", element.Name)); }
					section.Add(element);
				}

				var definitions = new KitchenResourceManager.Definitions(ParseColorDefinitions(sections[ColorDefinitionElement]),
																		ParseFontSizeDefinitions(sections[FontSizeDefinitionElement]),
																		ParseThicknessDefinitions(sections[ThicknessDefinitionElement]));
				var panelStyles = ParsePanelStyles(sections[PanelStyleElement], definitions);
				var textStyles = ParseTextStyles(sections[TextStyleElement], definitions);
				var backgrounds = ParseBackgrounds(sections[BackgroundElement], definitions);
				var simplePanels = ParseSimplePanels(sections[SimplePanelElement], panelStyles);
				var simpleTexts = ParseSimpleTexts(sections[SimpleTextElement], textStyles);
				var statusDependentPanels = ParseStatusDependentPanels(sections[StatusDependentPanelElement], panelStyles);
				var statusDependentTexts = ParseStatusDependentTexts(sections[StatusDependentTextElement], textStyles);
				// Grid and Scale get built-in defaults when absent, while every other section may
				// simply be empty.
				var gridStyle = ParseGridStyle(sections[Grid]);
				var scales = ParseScales(sections[Scale]);
				return new KitchenResourceManager.KitchenResources(new KitchenResourceManager.BackgroundResources(backgrounds),
														new KitchenResourceManager.PanelResources(simplePanels),
														new KitchenResourceManager.PanelResources(statusDependentPanels),
														new KitchenResourceManager.TextResources(simpleTexts),
														new KitchenResourceManager.TextResources(statusDependentTexts),
														new KitchenResourceManager.GridResources(gridStyle),
														new KitchenResourceManager.ScaleResources(scales));
			}

			private static System.Collections.Generic.Dictionary<string, System.Windows.Media.Color> ParseColorDefinitions(System.Collections.Generic.List<System.Xml.Linq.XElement> colorDefinitions)
			{ return ParseDefinitions(colorDefinitions, ColorAttribute, ParseColor); }

			private static System.Collections.Generic.Dictionary<string, double> ParseFontSizeDefinitions(System.Collections.Generic.List<System.Xml.Linq.XElement> fontSizeDefinitions)
			{ return ParseDefinitions(fontSizeDefinitions, FontSizeAttribute, ParseFontSize); }

			private static System.Collections.Generic.Dictionary<string, System.Windows.Thickness> ParseThicknessDefinitions(System.Collections.Generic.List<System.Xml.Linq.XElement> thicknessDefinitions)
			{ return ParseDefinitions(thicknessDefinitions, ThicknessAttribute, ParseThickness); }

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static System.Collections.Generic.Dictionary<string, T> ParseDefinitions<T>(System.Collections.Generic.List<System.Xml.Linq.XElement> definitions,
				string valueAttributeName,
				System.Func<string, T> parseValueMethod)
			{
				// Each definition needs a unique non-empty Name and a value attribute parsed by
				// the given converter; e.g. a ColorDefinition with Name="Main" and Color="#FFFFFF"
				// adds Main mapped to white.
				var parsedDefinitions = new System.Collections.Generic.Dictionary<string, T>(definitions.Count);
				foreach (var element in definitions)
				{
					// The dictionary's own live key collection is the uniqueness set, so a
					// repeated name is reported as ResourcesParseException before Add could throw.
					var name = ParseNameAttribute(element, parsedDefinitions.Keys);
					var value = ParseRequiredAttribute(element, valueAttributeName, parseValueMethod);
					parsedDefinitions.Add(name, value);
				}
				return parsedDefinitions;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static KitchenResourceManager.GridProperties ParseGridStyle(System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> elements)
			{
				var properties = new KitchenResourceManager.GridProperties();
				var gridStyles = elements.ToArray();
				// With no Grid element the counts default to 1 column and 15 rows; otherwise each
				// element is parsed and overwrites the previous counts.
				if (!gridStyles.Any())
				{
					properties.Add(1, 15);
					return properties;
				}
				try
				{
					foreach (var element in gridStyles)
					{
						// Columns must be 1 to 20 and rows 15 to 50 inclusive; e.g. RowsCount="10"
						// fails the range check, and the ArgumentException is rewrapped below with
						// ParseCount's message kept as the inner exception.
						var columnNumber = ParseCount(element, ColumnsCountAttribute, 1, 20);
						var rowsNumber = ParseCount(element, RowsCountAttribute, 15, 50);
						properties.Add(columnNumber, rowsNumber);
					}
				}
				catch (System.ArgumentException e)
				{ throw new KitchenResourceManager.ResourcesParseException(string.Format("Invalid parameter {0}", e.ParamName), e); }
				return properties;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static KitchenResourceManager.ScaleProperties ParseScales(System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> elements)
			{
				var properties = new KitchenResourceManager.ScaleProperties();
				var scales = elements.ToArray();
				// With no Scale element the item factor defaults to 100; unlike the grid counts, a
				// parsed factor has no range check.
				if (!scales.Any())
				{
					properties.Add(100);
					return properties;
				}
				try
				{
					foreach (var element in scales)
					{
						var itemFactor = ParseDouble(element, ItemScaleFactorAttribute);
						properties.Add(itemFactor);
					}
				}
				catch (System.ArgumentException e)
				{ throw new KitchenResourceManager.ResourcesParseException("Invalid parameter " + e.ParamName, e); }
				return properties;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static KitchenResourceManager.PanelProperties ParsePanelStyles(System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> panelStyles,
				KitchenResourceManager.Definitions definitions)
			{
				var parsedInfo = new KitchenResourceManager.PanelProperties();
				foreach (var element in panelStyles)
				{
					// Each PanelStyle needs a unique Name and three references: BackgroundColor
					// and BorderColor naming ColorDefinitions and BorderThickness naming a
					// ThicknessDefinition. The referenced values are copied in, so later steps
					// need no definitions.
					var name = ParseNameAttribute(element, parsedInfo.Names);
					var backgroundColor = ParseColorReference(element, BackgroundColorAttribute, definitions);
					var borderColor = ParseColorReference(element, BorderColorAttribute, definitions);
					var borderThickness = ParseThicknessReference(element, BorderThicknessAttribute, definitions);
					parsedInfo.Add(name, backgroundColor, borderColor, borderThickness);
				}
				return parsedInfo;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static KitchenResourceManager.TextProperties ParseTextStyles(System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> textStyles, KitchenResourceManager.Definitions definitions)
			{
				var parsedInfo = new KitchenResourceManager.TextProperties();
				foreach (System.Xml.Linq.XElement element in textStyles)
				{
					// FontColor and FontSize are references to definitions, whereas FontWeight,
					// FontStyle and TextDecoration are literal values parsed from the attribute
					// itself.
					var name = ParseNameAttribute(element, parsedInfo.Names);

					var fontColor = ParseColorReference(element, FontColorAttribute, definitions);
					var fontWeight = ParseRequiredAttribute(element, FontWeightAttribute, ParseFontWeight);
					var fontStyle = ParseRequiredAttribute(element, FontStyleAttribute, ParseFontStyle);
					var textDecoration = ParseRequiredAttribute(element, TextDecorationAttribute, ParseTextDecoration);
					var fontSize = ParseFontSizeReference(element, FontSizeAttribute, definitions);
					parsedInfo.Add(name, fontColor, fontWeight, fontStyle, textDecoration, fontSize);
				}
				return parsedInfo;
			}

			/// <exception cref="ArgumentException"><c>ArgumentException</c>.</exception>
			private static int ParseCount(System.Xml.Linq.XElement element, string name, int minValue, int maxValue)
			{
				// Reports bad input as ArgumentException for the caller to wrap, while a missing
				// or blank attribute raises ResourcesParseException directly. The invariant
				// culture makes the accepted text independent of the machine's locale.
				var attribute = GetRequiredAttribute(element, name);
				var value = GetAttributeValue(attribute);
				int count;
				if (!int.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out count) || count < minValue || count > maxValue)
				{ throw new System.ArgumentException(System.String.Format("Invalid count value '{0}'. Count value must be between {1} and {2}.", value, minValue, maxValue)); }
				return count;
			}

			/// <exception cref="ArgumentException"><c>ArgumentException</c>.</exception>
			private static double ParseDouble(System.Xml.Linq.XElement element, string name)
			{
				var attribute = GetRequiredAttribute(element, name);
				var value = GetAttributeValue(attribute);
				double count;
				// Only text that fails to parse is rejected; no range is enforced.
				if (!double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out count))
				{ throw new System.ArgumentException("Invalid decimal value '" + value + "'. Value must be defined."); }
				return count;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static KitchenResourceManager.BackgroundProperties ParseBackgrounds(System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> backgrounds, KitchenResourceManager.Definitions definitions)
			{
				var parsedInfo = new KitchenResourceManager.BackgroundProperties();
				foreach (var element in backgrounds)
				{
					// Each Background needs a unique Name and a Color attribute naming a
					// ColorDefinition; the result becomes the section written with the Color
					// suffix.
					var name = ParseNameAttribute(element, parsedInfo.Names);
					var color = ParseColorReference(element, ColorAttribute, definitions);
					parsedInfo.Add(name, color);
				}
				return parsedInfo;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static KitchenResourceManager.PanelProperties ParseSimplePanels(System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> simplePanels, KitchenResourceManager.PanelProperties styles)
			{
				var parsedProperties = new KitchenResourceManager.PanelProperties();
				foreach (var element in simplePanels)
				{
					// Each SimplePanel copies all three values of the PanelStyle named in its
					// Style attribute under its own Name. GetStyle has already confirmed the style
					// exists, and the three maps share one key set, so the indexers below find it.
					var name = ParseNameAttribute(element, parsedProperties.Names);
					var styleName = GetStyle(element, styles.Names, StyleAttribute, "panel");
					var backgoundColor = styles.BackgroundColors[styleName];
					var borderColor = styles.BorderColors[styleName];
					var borderThickness = styles.BorderThicknesses[styleName];
					parsedProperties.Add(name, backgoundColor, borderColor, borderThickness);
				}
				return parsedProperties;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static KitchenResourceManager.TextProperties ParseSimpleTexts(System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> simpleTexts,
				KitchenResourceManager.TextProperties styles)
			{
				var parsedProperties = new KitchenResourceManager.TextProperties();
				foreach (var element in simpleTexts)
				{
					// Same as for simple panels, copying the five values of the named TextStyle
					// under this element's Name.
					var name = ParseNameAttribute(element, parsedProperties.Names);
					var styleName = GetStyle(element, styles.Names, StyleAttribute, "text");
					var fontColor = styles.FontColors[styleName];
					var fontWeigth = styles.FontWeights[styleName];
					var fontStyle = styles.FontStyles[styleName];
					var textDecoration = styles.TextDecorations[styleName];
					var fontSize = styles.FontSizes[styleName];
					parsedProperties.Add(name, fontColor, fontWeigth, fontStyle, textDecoration, fontSize);
				}
				return parsedProperties;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static string GetStyle(System.Xml.Linq.XElement element, System.Collections.Generic.ICollection<string> existingStyleNames, string styleAttributeName, string styleType)
			{
				// The style attribute must exist, be non-empty after trimming and name an existing
				// style; styleType in the message tells whether a panel or a text style was
				// missing.
				var attribute = GetRequiredAttribute(element, styleAttributeName);
				var name = GetAttributeValue(attribute);
				if (!existingStyleNames.Contains(name))
				{ throw new KitchenResourceManager.ResourcesParseException(string.Format("Invalid value of attribute '{0}' in element '{1}': {2} style '{3}' not exists", styleAttributeName, element.Name, styleType, name)); }
				return name;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static KitchenResourceManager.PanelProperties ParseStatusDependentPanels(System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> statusDependentPanels, KitchenResourceManager.PanelProperties styles)
			{
				// Expands each StatusDependentPanel into flat entries named panel + "_" + state.
				// An InProgress child named Cooking under panel Order adds Order_Cooking,
				// Order_Cooking_Vip, Order_Cooking_SoftOverdue and Order_Cooking_HardOverdue from
				// its four style attributes, while a Completed child adds only Order_ plus its
				// state name from its Style attribute.
				var result = new KitchenResourceManager.PanelProperties();
				var statusDependentPanelsNames = new System.Collections.Generic.HashSet<string>();
				// Resolves one style attribute on a child and copies that panel style's three
				// values into result under the given entry name.
				Action<XElement, string, string> ParsePanelStyle = (child, styleAttributeName, propertyName) =>
				{
					var name = GetStyle(child, styles.Names, styleAttributeName, "panel");
					var backgroundColor = styles.BackgroundColors[name];
					var borderColor = styles.BorderColors[name];
					var borderThickness = styles.BorderThicknesses[name];
					result.Add(propertyName, backgroundColor, borderColor, borderThickness);
				};

				foreach (var element in statusDependentPanels)
				{
					// Обработка статусной панели. Парсим значения у дочерних и родительского элементов, проверяем на уникальность, записываем в result
					var currentPanelName = ParseNameAttribute(element, statusDependentPanelsNames);
					// State names only need to be unique within one panel; two panels may both
					// have a Cooking state because their entry names differ by prefix.
					var currentStateNames = new System.Collections.Generic.HashSet<string>();
					foreach (var child in element.Elements())
					{
						// Comparing an XName with a string matches only that exact local name with
						// no namespace; any other child element aborts the parse.
						if (child.Name == StatusDependentChildElementInProgress)
						{   // Обработка стилей для заказов, находящихся в каком-либо активном состоянии (InProgress). Приготовление, выдача и т.д.
							var stateName = ParseNameAttribute(child, currentStateNames);
							var propertyName = currentPanelName + "_" + stateName;

							// All four attributes are required; a missing one fails the whole
							// parse, and entries already added to result are discarded with it.
							ParsePanelStyle(child, NormalStyleAttribute, propertyName);
							ParsePanelStyle(child, VipStyleAttribute, propertyName + VipSuffix);
							ParsePanelStyle(child, SoftOverdueStyleAttribute, propertyName + SoftOverdueSuffix);
							ParsePanelStyle(child, HardOverdueStyleAttribute, propertyName + HardOverdueSuffix);
						}
						else if (child.Name == StatusDependentChildElementCompleted)
						{   // Обработка завершенных заказов
							var stateName = ParseNameAttribute(child, currentStateNames);
							var propertyName = currentPanelName + "_" + stateName;
							// Completed states have a single Style attribute and get no Vip or
							// overdue variants.
							ParsePanelStyle(child, StyleAttribute, propertyName);
						}
						else   // Опечатка в дочернем элементе XML файла
						{
							throw new ResourcesParseException(string.Format("Invalid child element '{0}' in element '{1}' with name '{2}'", child.Name, StatusDependentPanelElement, currentPanelName));
						}
					}

					// Добавляем обработанное имя элемента, для проверки на уникальность при следующем проходе
					statusDependentPanelsNames.Add(currentPanelName);
				}
				return result;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static KitchenResourceManager.TextProperties ParseStatusDependentTexts(System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> statusDependentTexts, KitchenResourceManager.TextProperties styles)
			{
				// Same expansion as for panels, copying the five text style values instead; e.g. a
				// text Timer with InProgress state Cooking yields Timer_Cooking plus its _Vip,
				// _SoftOverdue and _HardOverdue variants.
				var result = new KitchenResourceManager.TextProperties();
				var statusDependentTextsNames = new System.Collections.Generic.HashSet<string>();

				// Resolves one style attribute on a child and copies that text style's five values
				// into result under the given entry name.
				Action<XElement, string, string> ParseTextStyle = (child, styleAttributeName, propertyName) =>
				{
					var name = GetStyle(child, styles.Names, styleAttributeName, "text");
					var fontColor = styles.FontColors[name];
					var fontWeight = styles.FontWeights[name];
					var fontStyle = styles.FontStyles[name];
					var textDecoration = styles.TextDecorations[name];
					var fontSize = styles.FontSizes[name];
					result.Add(propertyName, fontColor, fontWeight, fontStyle, textDecoration, fontSize);
				};

				// Заполняем result, повторяя логику заполнения для панелей выше
				foreach (var element in statusDependentTexts)
				{
					var currentTextName = ParseNameAttribute(element, statusDependentTextsNames);
					var currentStateNames = new System.Collections.Generic.HashSet<string>();
					foreach (var child in element.Elements())
					{
						if (child.Name == StatusDependentChildElementInProgress)
						{
							var stateName = ParseNameAttribute(child, currentStateNames);
							var propertyName = currentTextName + "_" + stateName;

							ParseTextStyle(child, NormalStyleAttribute, propertyName);
							ParseTextStyle(child, VipStyleAttribute, propertyName + VipSuffix);
							ParseTextStyle(child, SoftOverdueStyleAttribute, propertyName + SoftOverdueSuffix);
							ParseTextStyle(child, HardOverdueStyleAttribute, propertyName + HardOverdueSuffix);
						}
						else if (child.Name == StatusDependentChildElementCompleted)
						{   // Обработка законченных заказов
							var stateName = ParseNameAttribute(child, currentStateNames);
							var propertyName = currentTextName + "_" + stateName;

							ParseTextStyle(child, StyleAttribute, propertyName);
						}
						else   // Опечатка в дочернем элементе XML файла
						{
							throw new ResourcesParseException(string.Format("Invalid child element '{0}' in element '{1}' with name '{2}'", child.Name, StatusDependentTextElement, currentTextName));
						}
					}
					// Добавляем обработанное имя элемента, для проверки на уникальность при следующем проходе
					statusDependentTextsNames.Add(currentTextName);
				}
				return result;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static System.Windows.Media.Color ParseColorReference(System.Xml.Linq.XElement element, string attributeName, KitchenResourceManager.Definitions definitions)
			{ return ParseReference(element, attributeName, definitions.Colors, "color"); }

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static double ParseFontSizeReference(System.Xml.Linq.XElement element, string attributeName, KitchenResourceManager.Definitions definitions)
			{ return ParseReference(element, attributeName, definitions.FontSizes, "font size"); }

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static System.Windows.Thickness ParseThicknessReference(System.Xml.Linq.XElement element, string attributeName, KitchenResourceManager.Definitions definitions)
			{ return ParseReference(element, attributeName, definitions.Thicknesses, "thickness"); }

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static T ParseReference<T>(System.Xml.Linq.XElement element, string attributeName, System.Collections.Generic.Dictionary<string, T> definitions, string definitionType)
			{
				// The trimmed name is looked up with the dictionary's default comparer, which is
				// case-sensitive; an unknown name fails with the attribute, element and definition
				// kind in the message.
				var attribute = GetRequiredAttribute(element, attributeName);
				var name = GetAttributeValue(attribute);
				T value;
				if (!definitions.TryGetValue(name, out value))
				{
					throw new KitchenResourceManager.ResourcesParseException(string.Format("Invalid value of attribute '{0}' in element '{1}': {2} definition '{3}' not exists",
																						attributeName,
																						element.Name,
																						definitionType,
																						name));
				}
				return value;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static string ParseNameAttribute(System.Xml.Linq.XElement element, System.Collections.Generic.ICollection<string> names)
			{
				// Returns the trimmed Name but does not record it; each caller adds it through Add
				// or a HashSet, and that is what makes later duplicates fail.
				var attribute = GetRequiredAttribute(element, NameAttribute);
				var name = GetAttributeValue(attribute);
				if (names.Contains(name))
				{ throw new KitchenResourceManager.ResourcesParseException(string.Format("Invalid value of attribute '{0}' in element '{1}': name '{2}' is not unique", NameAttribute, element.Name, name)); }
				return name;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static T ParseRequiredAttribute<T>(System.Xml.Linq.XElement element, string attributeName, System.Func<string, T> parseMethod)
			{
				// A missing attribute fails in GetRequiredAttribute; a present one is trimmed,
				// checked for content and then converted.
				var attribute = GetRequiredAttribute(element, attributeName);
				return ParseAttributeValue(attribute, parseMethod);
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static T ParseAttributeValue<T>(System.Xml.Linq.XAttribute attribute, System.Func<string, T> parseMethod)
			{
				// Only ArgumentException from the converter is translated. The private converters
				// wrap their own failures into ArgumentException, so all of them end up here as
				// ResourcesParseException naming the attribute and element.
				var value = GetAttributeValue(attribute);
				try
				{ return parseMethod(value); }
				catch (System.ArgumentException e)
				{ throw new KitchenResourceManager.ResourcesParseException(System.String.Format("Invalid value of attribute '{0}' in element '{1}'", attribute.Name, attribute.Parent.Name), e); }
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static System.Xml.Linq.XAttribute GetRequiredAttribute(System.Xml.Linq.XElement element, string attributeName)
			{
				var attribute = element.Attribute(attributeName);
				if (attribute == null)
				{ throw new KitchenResourceManager.ResourcesParseException(System.String.Format("Invalid element '{0}': required attribute '{1}' not exists", element.Name, attributeName)); }
				return attribute;
			}

			/// <exception cref="ResourcesParseException"><c>ResourcesParseException</c>.</exception>
			private static string GetAttributeValue(System.Xml.Linq.XAttribute attribute)
			{
				// Leading and trailing whitespace is removed, so Name=" Main " and Name="Main" are
				// the same name; a value that is empty or only whitespace is rejected.
				var input = attribute.Value.Trim();
				if (input.Length == 0)
				{ throw new KitchenResourceManager.ResourcesParseException(string.Format("Empty attribute '{0}' in element '{1}'", attribute.Name, attribute.Parent.Name)); }
				return input;
			}

			/// <exception cref="System.ArgumentException">input</exception>
			private static System.Windows.Media.Color ParseColor(string input)
			{
				// ColorConverter accepts forms such as named colors and #RRGGBB or #AARRGGBB hex;
				// any exception from the conversion is rethrown as ArgumentException for input.
				try
				{ return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(input); }
				catch (System.Exception e)
				{ throw new System.ArgumentException(System.String.Format("Invalid color value '{0}'", input), "input", e); }
			}

			/// <exception cref="System.ArgumentException">input</exception>
			private static System.Windows.FontWeight ParseFontWeight(string input)
			{
				// The shared FontWeightConverter turns names such as Bold or Normal into a
				// FontWeight; any failure becomes ArgumentException.
				try
				{ return (System.Windows.FontWeight)FontWeightConverter.ConvertFromString(input); }
				catch (System.Exception e)
				{ throw new System.ArgumentException(System.String.Format("Invalid font weight value '{0}'", input), "input", e); }
			}

			/// <exception cref="System.ArgumentException">input</exception>
			private static System.Windows.FontStyle ParseFontStyle(string input)
			{
				// The shared FontStyleConverter accepts names such as Normal or Italic; any
				// failure becomes ArgumentException.
				try
				{ return (System.Windows.FontStyle)FontStyleConverter.ConvertFromString(input); }
				catch (System.Exception e)
				{ throw new System.ArgumentException(System.String.Format("Invalid font style value '{0}'", input), "input", e); }
			}

			/// <exception cref="System.ArgumentException">input</exception>
			private static System.Windows.TextDecorationCollection ParseTextDecoration(string input)
			{
				// Matching is exact and case-sensitive on five names. None maps to one shared
				// empty collection, so every None entry holds the same object.
				switch (input)
				{
					case "None":
						return EmptyTextDecorationsCollection;
					case "Baseline":
						return System.Windows.TextDecorations.Baseline;
					case "OverLine":
						return System.Windows.TextDecorations.OverLine;
					case "Strikethrough":
						return System.Windows.TextDecorations.Strikethrough;
					case "Underline":
						return System.Windows.TextDecorations.Underline;
					default:
						throw new System.ArgumentException(System.String.Format("Invalid text decoration value '{0}'", input), "input");
				}
			}

			/// <exception cref="System.ArgumentException">input</exception>
			private static double ParseFontSize(string input)
			{
				double temp;
				// Font sizes must lie in 1 to 200 inclusive: "12" is accepted, while "0.5" and
				// "250" are rejected.
				if (!double.TryParse(input, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp) || temp < 1 || temp > 200)
				{ throw new System.ArgumentException(System.String.Format("Invalid font size value '{0}'. Font size must be number between 1 and 200", input), "input"); }
				return temp;
			}

			/// <exception cref="System.ArgumentException">input</exception>
			private static System.Windows.Thickness ParseThickness(string input)
			{
				double temp;
				// One number sets all four sides, so "2" becomes Thickness(2,2,2,2); the range is
				// 0 to 100 inclusive, so zero is allowed.
				if (!double.TryParse(input, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp) || temp < 0 || temp > 100)
				{ throw new System.ArgumentException(System.String.Format("Invalid thickness value '{0}'. Thickness must be number between 0 and 100", input), "input"); }
				return new System.Windows.Thickness(temp);
			}

			/// <summary>
			/// Each of these objects is created once and reused by every parse; the None decoration
			/// always returns this same empty collection.
			/// </summary>
			private static readonly System.Windows.TextDecorationCollection EmptyTextDecorationsCollection = new System.Windows.TextDecorationCollection();
			private static readonly System.Windows.FontWeightConverter FontWeightConverter = new System.Windows.FontWeightConverter();
			private static readonly System.Windows.FontStyleConverter FontStyleConverter = new System.Windows.FontStyleConverter();
		}
	}
}
