using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Reports;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.Framework.Common;
using Pair = Brarovo.Framework.Data.Pair;
using System.IO;
using IxteMex.Common.Core;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Implementation of <see cref="IReportService" />.
	/// </summary>
	internal sealed class ReportService : ServiceBase, IReportService
	{
		/// <summary>
		/// Error message for custom templated report with empty template.
		/// </summary>
		private const string CustomTemplateReportWithEmptyTemplateErrorMessageFormat = "Invalid front report ('{0}') with custom template: report template is empty";
		/// <remarks>
		/// NOTE: Do not expose the report service interface outside of class.
		/// </remarks>
		private readonly IServerEntitiesManager serverEntitiesManager;
		private readonly ISerializationService serializationService;
		private const string ReportsSettingsFileName = "ReportsConfig.xml";

		/// <summary>
		/// Map reportId to Report.
		/// </summary>
		private readonly Dictionary<string, IReport> reportIdToReport = new Dictionary<string, IReport>();
		/// <summary>
		/// Kept in step with reportIdToReport: both are filled together by Add under the same key.
		/// </summary>
		private readonly Dictionary<string, Func<IReport>> reportIdToReportFactory = new Dictionary<string, Func<IReport>>();
		private readonly List<IReport> mandatoryReports = new List<IReport>();
		/// <summary>
		/// Guards the two settings dictionaries and the settings file shared by SaveSettings and
		/// LoadSettings.
		/// </summary>
		private readonly object lockObject = new object();

		/// <summary>
		/// The cache of FullReport objects per CafeSession guid.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, IReport> fullReportCache = new ConcurrentDictionary<Guid, IReport>();

		/// <summary>
		/// These dictionaries are replaced wholesale by LoadSettings, so they are not readonly.
		/// </summary>
		private Dictionary<string, IReportSettings> defaultReportsSettings = new Dictionary<string, IReportSettings>();
		private Dictionary<string, List<NameValuePair>> customReportsSettings = new Dictionary<string, List<NameValuePair>>();

		/// <summary>
		/// Report service constructor.
		/// Registers the standard reports.
		/// </summary>
		public ReportService( IEntitiesManager entitiesManager, ISerializationService serializationService, IServiceProvider serviceProvider )
			: base( serviceProvider, null )
		{
			serverEntitiesManager = entitiesManager.ServerEntities;
			this.serializationService = serializationService;

			// Добавляем стандартные отчёты в коллекцию 
			Add( () => new SummaryReport() );
			// Registering the X report here lets CreateSystemReport find a factory for front
			// reports that point at its id.
			Add( () => new XReport( false ) );
		}

		/// <summary>
		/// Add report factory.
		/// </summary>
		/// <param name="reportFactory">Report factory.</param>
		public void Add( Func<IReport> reportFactory )
		{
			if( reportFactory == null )
			{
				throw new ArgumentNullException( "reportFactory" );
			}

			// The factory is called once here to learn the report id; that first instance is kept
			// as the shared template.
			Add( reportFactory(), reportFactory );
		}

		/// <summary>
		/// Add report factory.
		/// </summary>
		/// <param name="report">Report instance.</param>
		/// <param name="reportFactory">Report factory.</param>
		public void Add( IReport report, Func<IReport> reportFactory )
		{
			if( report == null )
			{
				throw new ArgumentNullException( "report" );
			}

			if( reportFactory == null )
			{
				throw new ArgumentNullException( "reportFactory" );
			}

			// Dictionary.Add throws on a duplicate id, so a report id can be registered only once;
			// if the second Add throws, the first dictionary keeps an entry the factory map lacks.
			reportIdToReport.Add( report.Id, report );
			reportIdToReportFactory.Add( report.Id, reportFactory );
		}

		/// <summary>
		/// Add mandatory report - it should by anyway added to reports collection, even if it is not added to report service.
		/// </summary>
		/// <param name="report">Report that will always added into reports collection.</param>
		public void AddMandatoryReport( IReport report )
		{
			if( report == null )
			{
				throw new ArgumentNullException( "report" );
			}

			mandatoryReports.Add( report );
		}

		/// <summary>
		/// Returns standard and system reports.
		/// </summary>
		/// <param name="includeDeleted">Include deleted reports.</param>
		/// <returns>Array of reports.</returns>
		public ICollection<IReport> GetReports( bool includeDeleted = false )
		{
			// Параметры и сортировка отчётов были настроены на Фронте,
			// в соответствии с настройками готовим отчёты к выводу.
			var frontReports = includeDeleted ? serverEntitiesManager.GetAll<IFrontReport>() : serverEntitiesManager.GetAllNotDeleted<IFrontReport>();
			// Mandatory reports are appended after the configured ones regardless of front
			// settings or includeDeleted.
			return GetReportsCore( frontReports ).Concat( mandatoryReports ).ToList();
		}

		/// <summary>
		/// Retrieves summary report for cafe session closing.
		/// (the report for splitting of the proceeds from cash register operations)
		/// </summary>
		/// <returns>
		/// Report instance.
		/// </returns>
		public IReport GetCafeSessionClosingSummaryReport()
		{
			// SingleOrDefault throws if more than one report has the closing summary source.
			return
				GetReports().SingleOrDefault( r => r.Properties != null && r.Properties.ReportSource == ReportSource.CafeSessionClosingSummaryReport );
		}

		/// <summary>
		/// Returns report and settings for get maekup.
		/// This is for mapping front reports with reportId specified.
		/// </summary>
		/// <param name="frontReports">Front reports.</param>
		/// <returns>Reports.</returns>
		private IEnumerable<IReport> GetReportsCore( IEnumerable<IFrontReport> frontReports )
		{
			// The system X report is excluded from the list; it is built only through
			// CreateXReport.
			frontReports = frontReports.Where( r => r.Properties.ReportType != ReportType.XReport );
			foreach( var frontReport in frontReports )
			{
				// Еcли отчет произвольного типа
				if( frontReport.Properties.ReportSource == ReportSource.CustomTemplateReport )
				{
					// Создаём экземпляр произвольного отчёта
					if( frontReport.Deleted )
					{
						continue;
					}
					if( string.IsNullOrWhiteSpace( frontReport.Properties.Template ) )
					{
						Log.ErrorFormat( CustomTemplateReportWithEmptyTemplateErrorMessageFormat, frontReport.Properties.ReportId );
						continue;
					}
					yield return new CustomReport( frontReport.Properties );
				}
				else
				{
					IReport report;
					// Front reports whose id has no registered report are silently dropped.
					if( reportIdToReport.TryGetValue( frontReport.Properties.ReportId, out report ) )
					{
						//Создаем  экземпляр генератора
						yield return new ReportWrapper( report, frontReport.Properties, frontReport.Deleted );
					}
				}
			}
		}

		#region report
		/// <summary>
		/// Get a cached full report for a given cafe session. Returns a cached instance if exists, otherwise creates new one.
		/// </summary>
		/// <param name="cafeSession">CafeSession instance.</param>
		/// <returns>Report instance.</returns>
		public IReport GetFullReport( ICafeSession cafeSession )
		{
			// A report is built at most once per session id until it is invalidated; under
			// concurrent callers the factory may run more than once, but only one instance is
			// stored.
			return fullReportCache.GetOrAdd( cafeSession.Id, _ => CreateFullReportCore( cafeSession ) );
		}

		/// <summary>
		/// Removes the cached instance of FullReport for the given cafe session.
		/// </summary>
		/// <param name="cafeSessionId">CafeSession instance id.</param>
		public void InvalidateFullReportCache( Guid cafeSessionId )
		{
			IReport report;
			fullReportCache.TryRemove( cafeSessionId, out report );
		}

		/// <summary>
		/// Returns full currently cashier session report markup.
		/// </summary>
		/// <param name="cafeSession">CafeSession instance.</param>
		/// <returns>Report instance.</returns>
		private IReport CreateFullReportCore( ICafeSession cafeSession )
		{
			// The flag is cleared only when the standard factory runs; custom or wrapped reports
			// still need the cash register set afterwards.
			var shouldSetCashRegister = true; // Just an optimization -- no need to set CashRegister if it is already being set in the constructor.
			var report = CreateSystemReport( ReportType.CafeSessionFullReport, () =>
				{
					shouldSetCashRegister = false;
					return new CafeSessionFullReport( cafeSession );
				} );

			if( shouldSetCashRegister )
			{
				report.CashRegister = cafeSession.CashRegister;
			}

			return report;
		}

		/// <summary>
		/// Returns x-report with applied customization.
		/// </summary>
		/// <param name="cashRegister">Cash register instance.</param>
		/// <returns>Report instance.</returns>
		public IReport GetXReport( ICashRegister cashRegister )
		{
			return CreateXReport( false, cashRegister );
		}
		#endregion // report

		public IReport GetAndExecuteXReport( bool isZReport, ICashRegister cashRegister )
		{
			var reportName = isZReport ? "Z" : "X";
			try
			{
				var report = CreateXReport( isZReport, cashRegister );
				report.Calculate();
				return report;
			}
			catch( Exception e )
			{
				// Any failure building or calculating the configured report falls back to the
				// built-in X or Z report; a failure in that fallback is not caught.
				Log.Error( "Custom template of " + reportName + "-Report is invalid, creating document markup with default template.", e );
			}
			var standardReport = CreateXReport( isZReport, cashRegister, isStandard: true );
			standardReport.Calculate();
			return standardReport;
		}

		private IReport CreateXReport( bool isZReport, ICashRegister cashRegister, bool isStandard = false )
		{
			if( isStandard )
			{
				var xReport = new XReport( isZReport );
				xReport.CashRegister = cashRegister;
				return xReport;
			}

			var report = CreateSystemReport( ReportType.XReport, () => new XReport( isZReport ) );
			report.CashRegister = cashRegister;
			// Only a custom template report needs to be told whether it is acting as an X or a Z
			// report.
			var customReport = report as CustomReport;
			if( customReport != null )
			{
				customReport.SetXReportSettings( isZReport );
			}
			return report;
		}

		/// <summary>
		/// Get report markup of cash drawers report.
		/// </summary>
		/// <param name="cafeSession">CafeSession instance.</param>
		/// <returns>Report instance.</returns>
		public IReport GetCashDrawersReportMarkup( ICafeSession cafeSession )
		{
			if( cafeSession == null )
			{
				throw new ArgumentNullException( "cafeSession" );
			}

			return new CashDrawersReport( cafeSession );
		}

		/// <summary>
		/// Creates real implementation of report instance.
		/// </summary>
		/// <param name="systemReportType">System report type.</param>
		/// <param name="standardReportFactory">Standard report factory.</param>
		/// <returns>Report instance.</returns>
		public IReport CreateSystemReport( ReportType systemReportType, Func<IReport> standardReportFactory )
		{
			// Ordering by Id makes the choice stable when several front reports share the same
			// system type: the lowest id wins.
			var properties =
				serverEntitiesManager.GetAllNotDeleted<IFrontReport>()
				                     .OrderBy( frontReport => frontReport.Id )
				                     .Select( frontReport => frontReport.Properties )
				                     .FirstOrDefault( reportProperties => reportProperties.ReportType == systemReportType );

			if( properties == null )
			{
				return standardReportFactory();
			}

			if( properties.ReportSource == ReportSource.CustomTemplateReport )
			{
				if( string.IsNullOrWhiteSpace( properties.Template ) )
				{
					Log.ErrorFormat( CustomTemplateReportWithEmptyTemplateErrorMessageFormat, properties.ReportId );
					return standardReportFactory();
				}
				return new CustomReport( properties );
			}

			// When the configured source is the built-in one for this type, the caller's factory
			// is used so constructor arguments such as the Z flag or session are kept.
			if( properties.ReportSource == GetReportSourceForSystemReportType( systemReportType ) )
			{
				return new ReportWrapper( standardReportFactory(), properties, false );
			}

			Func<IReport> reportFactory;
			// Otherwise the front report may point at another registered report, which is then
			// used under the system type's settings.
			if( reportIdToReportFactory.TryGetValue( properties.ReportId, out reportFactory ) )
			{
				return new ReportWrapper( reportFactory(), properties, false );
			}

			return standardReportFactory();
		}

		private static ReportSource GetReportSourceForSystemReportType( ReportType systemReportType )
		{
			switch( systemReportType )
			{
				case ReportType.XReport:
					return ReportSource.XReport;
				case ReportType.CafeSessionFullReport:
					return ReportSource.CafeSessionFullReport;
				default:
					// Only the X and full system types have a built-in source; any other type
					// throws here.
					throw new ArgumentOutOfRangeException( "systemReportType", systemReportType, "Unsupported report type" );
			}
		}
		#region Settings

		private static string ReportsSettingFileFullPath
		{
			get { return Path.Combine( HomePathHelper.HomePath, ReportsSettingsFileName ); }
		}

		/// <summary>
		/// Saves report settings.
		/// </summary>
		/// <param name="report">Interface representation of report.</param>
		public void SaveSettings( IReport report )
		{
			if( report == null )
			{
				throw new ArgumentNullException( "report" );
			}
			IReportSettings settings = report.Settings;
			if( settings == null )
			{
				return;
			}

			Log.InfoFormat( "Saving settings for report ({0}) '{1}'", report.Id, report.Name );

			lock( lockObject )
			{
				bool changed;

				var customSettings = settings as CustomReportSettings;
				if( customSettings != null )
				{
					// Removing first means an empty export leaves no entry; changed is true only
					// if something was removed or added.
					changed = customReportsSettings.Remove( report.Id );
					List<NameValuePair> propertyValues = customSettings.ExportPropertyValues();
					if( propertyValues.Count > 0 )
					{
						customReportsSettings.Add( report.Id, propertyValues );
						changed = true;
					}
				}
				else
				{
					defaultReportsSettings[report.Id] = settings;
					changed = true;
				}

				// Nothing is written when a custom report had no stored values and exports none.
				if( !changed )
				{
					return;
				}

				try
				{
					// The whole file is rewritten from both dictionaries each time, so the
					// in-memory state must already hold every report's settings.
					using( var stream = new StreamWriter( ReportsSettingFileFullPath ) )
					{
						string xml = serializationService.ToXml( new SettingsContainer( defaultReportsSettings, customReportsSettings ), "settings" );
						stream.Write( xml );
					}
				}
				catch( Exception ex )
				{
					// A write failure is only logged; the in-memory settings still hold the new
					// values.
					Log.Error( "Cannot save settings.", ex );
				}
			}
		}

		/// <summary>
		/// Loads report settings.
		/// </summary>
		/// <param name="report">Interface representation of report.</param>
		/// <returns>Instance of IReportSettings if was loaded successfully; otherwise, null.</returns>
		public void LoadSettings( IReport report )
		{
			if( report == null )
			{
				throw new ArgumentNullException( "report" );
			}

			IReportSettings settings = report.Settings;
			if( settings == null )
			{
				return;
			}

			Log.InfoFormat( "Loading settings for report ({0}) '{1}'", report.Id, report.Name );

			// The check is outside the lock, so the file can still vanish before it is read; that
			// case lands in the catch below.
			if( !File.Exists( ReportsSettingFileFullPath ) )
			{
				return;
			}

			lock( lockObject )
			{
				var reportSettingsXml = string.Empty;
				try
				{
						SettingsContainer container;
						using ( var stream = new StreamReader( ReportsSettingFileFullPath ) )
						{
							reportSettingsXml = stream.ReadToEnd();
							container = serializationService.FromXml<SettingsContainer>( reportSettingsXml );
						}
					// Loading replaces the in-memory dictionaries with the file contents,
					// discarding any unsaved changes for other reports.
					defaultReportsSettings = container.DefaultReportsSettings;
					customReportsSettings = container.CustomReportSettings;

					Maybe<IReportSettings> defaultSettings = defaultReportsSettings.TryGetValue( report.Id );
					if( defaultSettings.HasValue )
					{
						// Default settings take priority: the stored object replaces the report's
						// settings instance.
						report.Settings = defaultSettings.Value;
						return;
					}

					Maybe<List<NameValuePair>> customSettings = customReportsSettings.TryGetValue( report.Id );
					if( customSettings.IsEmpty )
					{
						return;
					}

					( ( CustomReportSettings )settings ).ImportPropertyValues( customSettings.Value );
				}
				catch( Exception ex )
				{
					Log.Error( "Cannot load settings.", ex );
					// The raw XML is logged before deleting so the broken content can still be
					// inspected.
					Log.Warn( "Deleting 'ReportsConfig.xml':" + Environment.NewLine + reportSettingsXml );
					// A file that cannot be read or applied is removed so later loads start from
					// defaults.
					File.Delete( ReportsSettingFileFullPath );
				}
			}
		}

		private sealed class SettingsContainer
		{
			private readonly List<Pair> list;
			private readonly Dictionary<string, List<NameValuePair>> customReportsSettings;

			// ReSharper disable once UnusedMember.Local
			private SettingsContainer()
			{
			}

			internal SettingsContainer( Dictionary<string, IReportSettings> defaultReportdSettings, Dictionary<string, List<NameValuePair>> customReportsSettings )
			{
				// Default settings are stored as key/value pairs so the serializer never has to
				// handle a Dictionary directly.
				list = new List<Pair>( defaultReportdSettings.Count );
				list.AddRange(
					defaultReportdSettings.Select( pair => new Pair( pair.Key, pair.Value ) )
					);

				this.customReportsSettings = customReportsSettings;
			}

			public Dictionary<string, IReportSettings> DefaultReportsSettings
			{
				// ToDictionary throws on duplicate keys, so a file with a repeated report id fails
				// to load and is deleted.
				get { return list?.ToDictionary( pair => ( string )pair.First, pair => ( IReportSettings )pair.Second ) ?? new Dictionary<string, IReportSettings>(); }
			}

			public Dictionary<string, List<NameValuePair>> CustomReportSettings
			{
				get { return customReportsSettings ?? new Dictionary<string, List<NameValuePair>>(); }
			}
		}
		#endregion //Settings
	}
}
