/*
 * Abstract base for printable reports. Calculate records the time and user name that the header
 * prints, and GetMarkup then builds a document from header, body and footer markup, with the body
 * left to subclasses. By default the body, the settings setter and the settings dialog throw, so a
 * report that has any of them must override it. The header depends on Requirements: session-bound
 * reports need a cash register with a cafe session, while reports with interval settings print the
 * chosen period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print.Tags.Xml;
using Brarovo.CashServer.Services.Data.ReportSettings;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.Framework.Common.Currency;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using ModelFactoryBase = IxteMex.Model.ModelFactoryBase;

namespace Brarovo.CashServer.Reports
{
	public abstract class Report : IReport
	{
		protected readonly ILog Log = LogFactory.Instance.GetLogger(typeof(Report));

		#region ReportsHelper

		/// <summary>
		/// Вспомогательные функции для создания отчетов.
		/// </summary>
		protected static class ReportsHelper
		{
			/// <summary>
			/// Возвращает тэг с информацией о перерасчетах.
			/// </summary>
			public static object[] GetRecalculatesMarkup(ICafeSession session)
			{
				// No session or no recalculations gives an empty array, so callers can splice the
				// result in without checks.
				if (session == null || !session.Recalculations.Any())
					return new object[] { };

				// Gives a title and column heads, then for each recalculation a table with its
				// time and the reference, preliminary and final sums, followed by who started it
				// and who authorized it. The difference row appears only when the difference is
				// non-zero, labelled as a deficit when negative and as a surplus otherwise, with
				// the absolute value printed: a difference of -150 prints as a deficit of 150.
				return new object[]
				{
					new Center(ReportLocalResources.ReferenceRecalculations),
					new Np(),
					new Pair(ReportLocalResources.TimeColumn, ReportLocalResources.SumTitle),
					new Np(),
					session.Recalculations.SelectMany(recalc => new object[]
					{
						new Table(new Columns(new Column(AlignAttr.Left, FormatterAttr.Cut), new Column(AlignAttr.Right, new AutoWidthAttr())),new Cells(
							new TextCell(recalc.Date.ToString("HH:mm")),
							new Cell(),
							GetRecalculationRow(ReportLocalResources.ReferenceSum, recalc.RealCashRest),
							GetRecalculationRow(ReportLocalResources.PreliminaryCalculation, recalc.PriorCashRest),
							GetRecalculationRow(ReportLocalResources.FinalCalculation, recalc.FinalCashRest),
							recalc.Difference == decimal.Zero ? null :
							GetRecalculationRow(recalc.Difference < 0 ?
								ReportLocalResources.MoneyDeficit :
								ReportLocalResources.MoneyProficit,
								Math.Abs(recalc.Difference)))),
						new Pair(ReportLocalResources.XReportInitedBy, recalc.User.Name, true),
						recalc.Auths.Select(auth => new Pair(ReportLocalResources.XReportAuthorizedBy, auth.InfoText, true))
					}),
					new Np()
				};
			}

			/// <summary>
			/// Возвращает тэг со строкой пары TextCell|PriceCell
			/// </summary>
			private static XElement[] GetRecalculationRow(string text, decimal value)
			{
				// One label cell and one price cell, the two columns of the recalculation table.
				return new XElement[] { new TextCell(text), PrintUtils.NewPriceCell(value) };
			}
		}
		#endregion

		public abstract string Id { get; }
		public abstract string Name { get; }
		public abstract string Category { get; }
		public abstract ReportRequirements Requirements { get; }
		public abstract ReportType Type { get; }

		/// <summary>
		/// Null by default; only reports with stored properties supply them.
		/// </summary>
		public virtual ReportProperties Properties { get { return null; } }

		/// <summary>
		/// Set only by Calculate; the header prints them, so Calculate must run before GetMarkup or
		/// the header shows a default date and a null name.
		/// </summary>
		protected DateTime CurrentDateTime { get; private set; }
		protected string CurrentUserName { get; private set; }

		/// <summary>
		/// May be null; the header then names the local terminal instead of a register number.
		/// </summary>
		public virtual ICashRegister CashRegister { get; set; }

		// Не показывать отчет в главном меню
		public virtual bool IsReportVisible { get { return true; } }

		public virtual bool IsExternalReport { get { return false; } }

		public virtual bool PrintOnSessionClose(ICashRegister cashRegister)
		{
			return false;
		}

		// Не включать в сумму в сводном отчете
		public virtual bool IsIgnoredInSummary { get { return false; } }

		public virtual bool IsOneTime { get { return false; } }

		/// <summary>
		/// Records the moment of calculation and the active user's name; overrides that do not call
		/// it leave both unset.
		/// </summary>
		public virtual void Calculate()
		{
			CurrentDateTime = DateTime.Now;
			// An empty name, not null, when no one is logged in.
			CurrentUserName = Services.CurrentUser.ActiveSession == null ?
				string.Empty :
				Services.CurrentUser.ActiveSession.User.Name;
		}

		/// <summary>
		/// Отображает диалог настроек отчета.
		/// </summary>
		/// <param name="canCancelSettings">Можно ли отменить изменение настроек.</param>
		/// <returns>Значение, показывающее, успешно ли завершился диалог настроек. Если <c>false</c>, то настройки отменены.</returns>
		public virtual bool ShowSettingsDialog(bool canCancelSettings = true)
		{
			// Reports with a settings dialog must override this.
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Runs the view manager method on the main thread and treats a null result as
		/// cancellation. Example: if the dialog returns new settings, settings is replaced and true
		/// is returned; if it returns null, settings stays as it was and false is returned.
		/// </summary>
		protected static bool ShowSettingsDialog<TSettings>(
			Func<TSettings, string, bool, TSettings> viewManagerMethod,
			ref TSettings settings,
			string reportName,
			bool canCancelSettings)
			where TSettings : class
		{
			// Copied to a local because a ref parameter cannot be captured by the lambda below.
			var oldSettings = settings;
			var newSettings = MainThreadDispatcher.Execute(() => viewManagerMethod(oldSettings, reportName, canCancelSettings));
			if (newSettings != null)
			{
				settings = newSettings;
				return true;
			}
			return false;
		}

		public virtual bool HasSettingsDialog { get { return false; } }

		/// <summary>
		/// Reports without settings read null; assigning settings to them throws, so reports with
		/// settings override both accessors.
		/// </summary>
		public virtual IReportSettings Settings
		{
			get { return null; }
			set { throw new InvalidOperationException(); }
		}

		public bool IsDeleted { get; protected set; }

		/// <summary>
		/// Null unless the report is rendered from a template.
		/// </summary>
		public virtual IReportWithTemplate AsIReportWithTemplate()
		{
			return null;
		}

		public virtual void LoadSettings()
		{
			ServiceFactory.Instance.Reports.LoadSettings(this);
		}

		public virtual void SaveSettings()
		{
			ServiceFactory.Instance.Reports.SaveSettings(this);
		}

		/// <summary>
		/// Header and footer are iterators, so their code, including the session checks, runs only
		/// when the document consumes them.
		/// </summary>
		public virtual XElement GetMarkup()
		{
			return new Doc(FormatterAttr.Split,
				GetHeaderMarkup(),
				GetBodyMarkup(),
				GetFooterMarkup());
		}

		protected virtual IEnumerable<XElement> GetHeaderMarkup()
		{
			// Заголовок
			var groupName = ServiceFactory.Instance.Config.Group.Current.Name;
			// Names the register and the group when a cash register is set, otherwise the local
			// terminal's friendly name and the group.
			var terminalName = CashRegister != null
				? string.Format(ReportLocalResources.TerminalNumberNamePattern, CashRegister.Number, groupName)
				: string.Format(ReportLocalResources.TerminalNamePattern, Services.LocalDevices.LocalTerminal.FriendlyName, groupName);

			// Lines from the configured custom header come before the standard header.
			foreach (var line in GetCustomHeader())
				yield return line;

			yield return new Np();
			yield return new Center(Name);
			yield return new Np();
			yield return new Pair(ReportLocalResources.HeadTerminal, terminalName, true);

			switch (Requirements)
			{
				// Both session requirements print the shift number and opening time, and throw if
				// the register or its session is missing.
				case ReportRequirements.CashSession:
				case ReportRequirements.LastCashSession:
					var session = CheckAndGetCafeSession();
					yield return new Pair(ReportLocalResources.HeadCashRegisterShift, session.Number.ToString());
					yield return new Pair(ReportLocalResources.HeadCashRegisterShiftOpened, PrintUtils.FormatLongDateTime(session.OpenDate));
					break;
				case ReportRequirements.None:
					// Only interval settings add a period; other settings add nothing here.
					if (Settings is IntervalReportSettings intervalSettings)
					{
						// The cast gives the conditional a delegate type to choose between the two
						// method groups; ShowTime picks date with time over date only.
						var formatDateTime = intervalSettings.ShowTime ? (Func<DateTime, string>)PrintUtils.FormatLongDateTime : PrintUtils.FormatDate;
						yield return new Pair(ReportLocalResources.From, formatDateTime(intervalSettings.DateBegin));
						yield return new Pair(ReportLocalResources.To, formatDateTime(intervalSettings.DateEnd));
					}

					break;
				// Any other requirement value is unsupported and throws.
				default:
					throw new UnsupportedEnumValueException<ReportRequirements>(Requirements);
			}

			yield return new Pair(ReportLocalResources.HeadCurrentTime, PrintUtils.FormatLongDateTime(CurrentDateTime));
			yield return new Pair(ReportLocalResources.HeadCurrentUser, CurrentUserName, true);
		}

		/// <summary>
		/// Splits on either character of Environment.NewLine and keeps empty entries, so with a
		/// CRLF newline a header "A\r\nB" gives three lines: A, an empty line, then B.
		/// </summary>
		protected IEnumerable<XElement> GetCustomHeader()
		{
			return ServiceFactory.Instance.Config.CafeSetup.Instance.ReportHeader.Split(Environment.NewLine.ToCharArray())
				.Select(line => new Left(line));
		}

		/// <summary>
		/// Throws InvalidOperationException when there is no cash register or no session for it,
		/// instead of returning null.
		/// </summary>
		protected ICafeSession CheckAndGetCafeSession()
		{
			if (CashRegister == null)
				throw new InvalidOperationException("Cash register is null.");
			var session = Services.CafeSessions[CashRegister];
			if (session == null)
				throw new InvalidOperationException("Cafe session is null.");

			return session;
		}

		/// <summary>
		/// Subclasses supply the body; the base has none.
		/// </summary>
		public virtual object GetBodyMarkup()
		{
			throw new InvalidOperationException();
		}

		protected virtual IEnumerable<XElement> GetFooterMarkup()
		{
			// The footer says in which currency all sums are given, using the dative form of its
			// name.
			var currencyName = CurrencyHelper.GetCurrencyNameType(CurrencyHelper.Case.Dative);
			yield return new Np();
			yield return new Center(string.Format(ReportLocalResources.AllSumsInFormat, currencyName).ToUpper());
			yield return new Np();
		}

		protected static Services.IServiceFactory Services => ServiceFactory.Instance;

		/// <summary>
		/// Resolved from the container on each access.
		/// </summary>
		private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

		protected static IModelFactory ModelFactory => ModelFactoryBase.Instance;

		/// <summary>
		/// Hooks for subclasses; the base does nothing on show or print.
		/// </summary>
		public virtual void OnShowReport()
		{
		}

		public virtual void OnPrintReport()
		{
		}
	}
}
