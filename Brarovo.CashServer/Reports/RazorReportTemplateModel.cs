/*
 * Builds the model object that a Razor print template reads when a report is rendered. The
 * constructor fixes the name, time and current user at once, but wraps the cashier, cash register,
 * cafe session, group and cafe setup only on first read, through Lazy values. All wrapping goes
 * through one WrapContext, which the entity, event, transaction and OLAP providers are also built
 * on. WithSettingsOf makes a copy that shares those lazies and providers but takes another
 * report's settings and a body-only flag.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Deployment;
using IxteMex.PrintTemplates;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using IxteMex.PrintTemplates.Reports.OlapReports;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using IxteMex.PrintTemplates.Reports;
using Brarovo.CashServer.Reports.CashServerEntityRazorWrappers;
using Brarovo.CashServer.Reports.EventRazorWrappers;
using Brarovo.CashServer.Reports.OlapReports;
using Brarovo.CashServer.Reports.TransactionRazorWrappers;
using ICafeSession = IxteMex.PrintTemplates.Reports.TemplateModels.ICafeSession;
using ICafeSetup = IxteMex.PrintTemplates.RmsEntityWrappers.ICafeSetup;
using ICashRegister = IxteMex.PrintTemplates.RmsEntityWrappers.ICashRegister;
using IGroup = IxteMex.PrintTemplates.RmsEntityWrappers.IGroup;
using IUser = IxteMex.PrintTemplates.RmsEntityWrappers.IUser;

namespace Brarovo.CashServer.Reports
{
	/// <summary>
	/// Обертка-модель для Razor-отчета.
	/// </summary>
	public sealed class RazorReportTemplateModel : ITemplateModel
	{
		#region fields
		/// <summary>
		/// Контекст оборачивания объектов в объекты моделей для шаблона.
		/// </summary>
		private readonly WrapContext context = new WrapContext();

		/// <summary>
		/// Текущий пользователь.
		/// </summary>
		private readonly Services.Data.IUser currentUser;

		/// <summary>
		/// Обернутый касир отчета.
		/// </summary>
		private readonly Lazy<IUser> cashier;

		/// <summary>
		/// Обернутый касса отчета.
		/// </summary>
		private readonly Lazy<ICashRegister> cashRegister;

		/// <summary>
		/// Обернутая кафе-сессия отчета.
		/// </summary>
		private readonly Lazy<ICafeSession> cafeSession;

		/// <summary>
		/// Обернутый групп, в котором кафе-сессия происходит.
		/// </summary>
		private readonly Lazy<IGroup> group;

		/// <summary>
		/// Обернутые кафе-настройки.
		/// </summary>
		private readonly Lazy<ICafeSetup> cafeSetup;
		#endregion

		#region ctors
		/// <summary>
		/// Создает обертку-модель для Razor-отчета.
		/// </summary>
		/// <param name="report">Отчет, в котором содержится модель.</param>
		/// <param name="isXReportFinal">Является ли X-отчет финальным.</param>
		/// <exception cref="ArgumentNullException"><paramref name="report"/> is <c>null</c>.</exception>
		public RazorReportTemplateModel(IReport report, bool? isXReportFinal = null)
		{
			// The report is required: it supplies the name, the cash register and the settings
			// read below.
			if (report == null)
				throw new ArgumentNullException(nameof(report));
			Name = report.Name;
			// Fixed once here; copies made by WithSettingsOf keep this same time.
			CurrentTime = DateTime.Now;
			// Null when there is no active session; it is then both the cashier fallback and the
			// value CurrentUser wraps.
			currentUser = Services.CurrentUser.ActiveSession?.User;
			// The session is looked up now, so the cashier and cafe session lazies use this
			// instance rather than whatever is current when they are first read; it may be null,
			// which GetCurrentCashier and the null-safe wrap accept.
			var session = Services.CafeSessions[report.CashRegister];
			// Passing false makes each Lazy non-thread-safe, so the model must be read from one
			// thread at a time.
			cashier = new Lazy<IUser>(() => context.RmsEntityWrapContext.NullSafeWrapOrGetWrapped(GetCurrentCashier(report, session)), false);
			cashRegister = new Lazy<ICashRegister>(() => context.RmsEntityWrapContext.NullSafeWrapOrGetWrapped(report.CashRegister), false);
			cafeSession = new Lazy<ICafeSession>(() => context.NullSafeWrapOrGetWrapped(session), false);
			group = new Lazy<IGroup>(() => context.RmsEntityWrapContext.WrapOrGetWrapped(Services.Config.Group.Current), false);
			// Unlike the others this calls Wrap, not a WrapOrGetWrapped variant, and combines the
			// cafe setup instance with the corporated properties.
			cafeSetup = new Lazy<ICafeSetup>(() => context.RmsEntityWrapContext.Wrap(Services.Config.CafeSetup.Instance, Services.Config.CorporatedProps), false);
			IsXReportFinal = isXReportFinal;
			// Reports without settings leave ReportSettings null.
			if (report.Settings != null)
				ReportSettings = report.Settings.ConvertToReportTemplateSettings(context.RmsEntityWrapContext);
			// The providers share this instance's context with the lazies above, so every wrapper
			// the template sees comes from the same context.
			Entities = new EntitiesProvider(context.RmsEntityWrapContext, context);
			Events = new EventsProvider(context);
			Transactions = new TransactionsProvider(context);
			OlapReports = new OlapReportsProvider(context.RmsEntityWrapContext);
		}

		/// <summary>
		/// Prefers the cashier found for the session, else the one found for the report's cash
		/// register when there is no session, and finally the current user, which can itself be
		/// null. Example: with no session and no cashier on the register, the result is the
		/// logged-in user.
		/// </summary>
		private Services.Data.IUser GetCurrentCashier(IReport report, Services.Data.ICafeSession session)
		{
			if (report == null)
				throw new ArgumentNullException(nameof(report));
			if (session == null)
				return Services.CashRegister.TryGetCashier(report.CashRegister) ?? currentUser;
			return Services.CashRegister.TryGetCashier(session) ?? currentUser;
		}

		/// <summary>
		/// Copy constructor behind WithSettingsOf; the body-only flag and the settings come from
		/// the arguments, everything else from the source model.
		/// </summary>
		private RazorReportTemplateModel(RazorReportTemplateModel model, IReport report, bool onlyBodyMarkupRequired)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			if (report == null)
				throw new ArgumentNullException(nameof(report));
			// Copying the Lazy objects, not their values, means a value computed by either model
			// is computed once and then seen by both.
			Name = model.Name;
			CurrentTime = model.CurrentTime;
			currentUser = model.currentUser;
			cashier = model.cashier;
			cashRegister = model.cashRegister;
			cafeSession = model.cafeSession;
			group = model.group;
			cafeSetup = model.cafeSetup;
			IsXReportFinal = model.IsXReportFinal;
			IsOnlyBodyMarkupRequired = onlyBodyMarkupRequired;
			// The settings come from the new report and are converted through this copy's own
			// WrapContext, while the lazies and providers keep using the source model's context.
			if (report.Settings != null)
				ReportSettings = report.Settings.ConvertToReportTemplateSettings(context.RmsEntityWrapContext);
			// Providers are shared by reference with the source model.
			Entities = model.Entities;
			Events = model.Events;
			Transactions = model.Transactions;
			OlapReports = model.OlapReports;
		}

		/// <summary>
		/// Создает обертку-модель для Razor-отчета по заданному отчету.
		/// </summary>
		/// <param name="report">Отчет с настройками.</param>
		/// <param name="onlyBodyMarkupRequired">Генерировать ли только тело документа.</param>
		public ITemplateModel WithSettingsOf(IReport report, bool onlyBodyMarkupRequired)
		{
			// Gives a model with the same data but another report's settings, for rendering that
			// report with this model's entities.
			return new RazorReportTemplateModel(this, report, onlyBodyMarkupRequired);
		}
		#endregion

		#region properties
		/// <summary>
		/// Фабрика сервиса.
		/// </summary>
		private static IServiceFactory Services => ServiceFactory.Instance;

		/// <inheritdoc />
		public string Name { get; }

		/// <inheritdoc />
		public ICashRegister CashRegister => cashRegister.Value;

		/// <inheritdoc />
		public ICafeSession CafeSession => cafeSession.Value;

		/// <inheritdoc />
		public DateTime CurrentTime { get; }

		/// <inheritdoc />
		public IUser CurrentUser => context.RmsEntityWrapContext.NullSafeWrapOrGetWrapped(currentUser);

		/// <inheritdoc />
		public IGroup Group => group.Value;

		/// <inheritdoc />
		public ICafeSetup CafeSetup => cafeSetup.Value;

		/// <inheritdoc />
		public string CurrentTerminal => Services.LocalDevices.LocalTerminal.FriendlyName;

		/// <inheritdoc />
		public bool IsOnlyBodyMarkupRequired { get; }

		/// <inheritdoc />
		public bool? IsXReportFinal { get; }

		/// <inheritdoc />
		public ISettings ReportSettings { get; }

		/// <inheritdoc />
		public IEntitiesProvider Entities { get; }

		/// <inheritdoc />
		public IEventsProvider Events { get; }

		/// <inheritdoc />
		public ITransactionsProvider Transactions { get; }

		/// <inheritdoc />
		public IOlapReportsProvider OlapReports { get; }

		/// <inheritdoc />
		public IUser Cashier => cashier.Value;

		/// <inheritdoc />
		public bool UseNonFiscalCash => Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.USE_NONFISCAL_CASH_DURING_CASH_RECONCILIATION);
		#endregion
	}
}
