/*
 * Builds a report of food written off to employees during the current cash register session, with
 * each employee's worked time for that session beside it. Calculate keeps the session's closed
 * write-off orders charged to the employees' free-food account or one of its direct children,
 * groups them by the employee on the write-off item, and stores the groups in the nested data
 * class. It also requests attendance data from the server, and the callbacks fill the attendance
 * model through the main thread dispatcher. GetBodyMarkup then renders, on the main thread, a
 * block of merged dishes and totals for each employee, then a grand total. Until Calculate has
 * produced data, the body shows an unavailable message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Brarovo.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.ValueConverters;
using IxteMex.Controllers;
using Brarovo.Framework.Common.Print.Tags.Xml;
using PrintTemplates = IxteMex.PrintTemplates;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ReportSource = Brarovo.Data.ReportSource;
using WriteoffPaymentType = Brarovo.CashServer.PaymentSystem.WriteoffPaymentType;
using WriteoffPaymentItem = Brarovo.CashServer.PaymentSystem.WriteoffPaymentItem;
using Table = Brarovo.Framework.Common.Print.Tags.Xml.Table;

namespace Brarovo.CashServer.Reports
{
	/// <summary>
	/// Содержит информацию по питанию сотрудников
	/// </summary>
	internal sealed class EmployeesNutritionReport : RegularReport
	{
		/// <summary>
		/// Resolved from the container on every access; it is not cached.
		/// </summary>
		private static IMainThreadDispatcher MainThreadDispatcher
		{
			get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
		}

		/// <summary>
		/// Shared placeholder key for write-offs with no employee. Interfaces cannot overload ==,
		/// so the grouping filter and sort below match this exact instance by reference.
		/// </summary>
		private static readonly IUser withoutUser = new Data.User { NameValue = ReportLocalResources.WithoutUserAuthorization };
		
		/// <summary>
		/// Filled by the attendance callbacks in Calculate and read when the body is rendered.
		/// </summary>
		private readonly IEmployeesAttendancesModel employeeAttendances = Report.ModelFactory.GetEmployeesAttendances();

		private EmployeesNutritionReportData reportData;
		/// <summary>
		/// Set to true only by the success callback. When the server is not connected, Calculate
		/// sets it to false.
		/// </summary>
		private bool attendanceWasReceived;

		/// <summary>
		/// Приблизительно дата и время открытия смены
		/// </summary>
		private DateTime dateBegin;

		/// <summary>
		/// Приблизительно дата и время формирования отчета
		/// </summary>
		private DateTime dateEnd;

		private readonly TimeSpanToStringConverter spanConverter = new TimeSpanToStringConverter();

		public override string Id
		{
			get { return ReportSource.EMPLOYEES_NUTRITION_REPORT._Value; }
		}

		public override string Name
		{
			get { return ReportLocalResources.EmployeesNutritionReportTitle; }
		}

		public override string Category
		{
			get { return ReportCategories.Special; }
		}

		public override ReportRequirements Requirements
		{
			get { return ReportRequirements.IsAvailableInPickup; }
		}

		/// <summary>
		/// Attendance data is requested only when the connection status is exactly Connected.
		/// </summary>
		private static bool IsSucessfullyConnectedToServer()
		{
			return Report.Services.RmsConnection.ConnectionStatus == ConnectionStatus.Connected;
		}

		public override void Calculate()
		{
			base.Calculate();

			ICafeSession session = Report.Services.CafeSessions[CashRegister];
			// With no session for this register, Calculate returns early and reportData keeps its
			// previous value, which is null before the first successful run.
			if (session == null)
			{
				return;
			}

			// The report window runs from the session's open time to now. GetTotalTimeString also
			// uses its start to ignore attendances that began earlier.
			dateBegin = session.OpenDate.RoundToMinutes(roundUp: true);
			dateEnd = DateTime.Now.RoundToMinutes();

			IAttendancesTimeIntervalModel interval = Report.ModelFactory.GetArbitraryAttendancesTimeInterval(dateBegin, dateEnd);
			IReadOnlyList<IUser> users = Report.Services.ServerEntities.GetAll<IUser>(u => u.IsEmployee);

			if (IsSucessfullyConnectedToServer())
			{
				// On failure the model is set to empty data and the error is logged;
				// attendanceWasReceived is not changed by that callback.
				new TimeManagementServerDataAccessor(false).GetAllTimeManagementData(interval, (attendances, schedule) =>
				{
					MainThreadDispatcher.Execute(() => employeeAttendances.SetData(interval, users, attendances, schedule));
					attendanceWasReceived = true;
				}, e =>
				{
					MainThreadDispatcher.Execute(() => employeeAttendances.SetEmptyData(interval));
					Log.Error("Receiving attendances data failed.", e);
				});
			}
			else
			{
				attendanceWasReceived = false;
			}

			List<IBaseOrder> orders = new List<IBaseOrder>();
			foreach (IBaseOrderEntity o in session.GetClosedOrders())
			{
				// Only orders closed as a write-off are considered.
				if (o.CloseInfo == null ||
					!o.CloseInfo.IsWriteoff)
				{
					continue;
				}

				WriteoffPaymentType paymentType = o.CloseInfo.WriteoffType as WriteoffPaymentType;
				IAccount accountWriteoff = paymentType?.Account;
				IAccount accountEmployeesFreeFood = Report.Services.Config.CafeSetup.Instance.ChartOfAccounts.EmployeesFreeFood;
				// An order is kept when its write-off account is the free-food account itself or a
				// direct child of it; deeper descendants are skipped. It is also skipped when
				// either account is missing.
				if (accountEmployeesFreeFood == null || accountWriteoff == null ||
					(accountWriteoff != accountEmployeesFreeFood && accountWriteoff.Parent != accountEmployeesFreeFood))
				{
					continue;
				}

				orders.Add(o);
			}

			// Groups whose user is not an employee are dropped, but the placeholder group is kept.
			// Because false sorts before true, the placeholder group comes first, and employees
			// follow sorted by name.
			IOrderedEnumerable<IGrouping<IUser, IBaseOrder>> ordersByEmployee =
				orders
				.GroupBy(GetWriteoffItemEmployee)
				.Where(g => g.Key == withoutUser || g.Key.IsEmployee)
				.OrderBy(ord => ord.Key != withoutUser)
				.ThenBy(ord => ord.Key.Name);

			// A new data object is built on each run, so earlier results are replaced.
			reportData = new EmployeesNutritionReportData();
			reportData.AddRange(ordersByEmployee);
		}

		private static IUser GetWriteoffItemEmployee(IBaseOrder order)
		{
			// The cast assumes every write-off item here is a WriteoffPaymentItem. A null Employee
			// maps to the shared placeholder.
			return ((WriteoffPaymentItem)order.CloseInfo.WriteoffItem).Employee ?? withoutUser;
		}

		public override object GetBodyMarkup()
		{
			if (reportData == null)
			{
				return new Center(ReportLocalResources.UnaccessibleReport);
			}

			// Rendering runs through the dispatcher because it reads the attendance model, which
			// the callbacks update through that same dispatcher.
			return MainThreadDispatcher.Execute(GetBodyMarkupImpl);
		}

		private object GetBodyMarkupImpl()
		{
			Cells cells = new Cells(
				new TextCell(ReportLocalResources.EmployeeName),
				new TextCell(ReportLocalResources.SessionInHoursAndMinutes));

			// The header is two rows of column titles followed by a blank line.
			cells.Add(new TextCell(ReportLocalResources.Dishes), new TextCell(ReportLocalResources.AmountXPrice));
			cells.Add(PrintTemplates.PrintUtils.NewLineRow());

			foreach (IUser user in reportData.Employees)
			{
				cells.Add(new TextCell(user.Name));
				if (attendanceWasReceived)
				{
					// The employee's attendance is matched by Id. When nothing matches, the time
					// cell is empty.
					IEmployeeModel model = employeeAttendances.Employees.FirstOrDefault(em => em.Id == user.Id);
					cells.Add(new TextCell(GetTotalTimeString(model)));
				}
				else
				{
					cells.Add(new Cell());
				}
				
				// Dishes are listed by name, indented four spaces, each with its amount and
				// averaged price.
				foreach (var item in reportData.Items[user].OrderBy(d => d.Dish.Name))
				{
					cells.Add(new Cell($"    {item.Dish.Name}"));
					cells.Add(PrintTemplates.PrintUtils.NewAmountAndPriceCell(item.Amount, item.FixedPrice));
				}

				cells.Add(new TextCell(ReportLocalResources.Total));
				cells.Add(PrintTemplates.PrintUtils.NewPriceCell(reportData.GetReportSum(user)));
				cells.Add(new LineCell(" "));
			}
			cells.Add(new TextCell(ReportLocalResources.TotalByWholeReport));
			cells.Add(PrintTemplates.PrintUtils.NewPriceCell(reportData.GetReportSum()));
			cells.Add(new LineCell(" "));
			// The note about the asterisk is always added. The notice asking for a server
			// connection appears only when no attendance was received; otherwise that slot holds
			// null.
			return
				new object[]
			{
				new Line(),
				new Table(new Columns(new Column(AlignAttr.Left), new Column(AlignAttr.Right, new AutoWidthAttr())), cells),
				new Left(ReportLocalResources.EmployeeNutrionReportAsterisk),
				attendanceWasReceived ? null : new Center(ReportLocalResources.NeedConnectForGettingAttendances)
			};
		}

		private string GetTotalTimeString(IEmployeeModel model)
		{
			if (model == null)
			{
				return string.Empty;
			}

			// A shift counts as open when an attendance has no confirmed interval or a confirmed
			// interval with no length. Such totals get a trailing asterisk.
			bool isOpenShift = model.Attendances.FirstOrDefault(am => am.Confirmed?.Length == null) != null;

			// Each attendance contributes its confirmed length, else the automatic effective
			// length, else the time from an open automatic interval's start to CurrentDateTime.
			// Any branch applies only if the interval began at or after dateBegin. For example, a
			// confirmed 2 h plus an automatic interval started 30 minutes ago sums to 2 h 30 min.
			// Hand-made attendances without a confirmed length add nothing.
			TimeSpan totalTime =
				TimeSpan.FromMilliseconds(
					model.Attendances.Sum(
						attendanceModel =>
						{
							if (attendanceModel.Confirmed?.Length != null && attendanceModel.Confirmed.Begin >= dateBegin)
							{
								return attendanceModel.Confirmed.Length.Value.TotalMilliseconds;
							}
							if (!attendanceModel.IsHandMade && attendanceModel.Effective.Length != null && attendanceModel.Effective.Begin >= dateBegin)
							{
								return attendanceModel.Effective.Length.Value.TotalMilliseconds;
							}
							if (!attendanceModel.IsHandMade && attendanceModel.Effective.Begin >= dateBegin)
							{
								return (CurrentDateTime - attendanceModel.Effective.Begin).TotalMilliseconds;
							}
							return 0;
						}));

			// The time span is formatted by the converter with no target type, parameter or
			// culture.
			var totalTimeString = new System.Text.StringBuilder((string) spanConverter.Convert(totalTime, null, null, null));
			if (isOpenShift)
			{
				totalTimeString.Append("*");
			}

			return totalTimeString.ToString();
		}

		private sealed class EmployeesNutritionReportData
		{
			public Dictionary<IUser, IList<EmployeesNutritionReportItem>> Items { get; } = new Dictionary<IUser, IList<EmployeesNutritionReportItem>>();

			public IEnumerable<IUser> Employees => Items.Keys.AsEnumerable();

			public void AddRange(IEnumerable<IGrouping<IUser, IBaseOrder>> ordersByEmployee)
			{
				// A null sequence throws at once rather than adding nothing.
				if (ordersByEmployee == null)
				{
					throw new ArgumentNullException(nameof(ordersByEmployee));
				}

				foreach (IGrouping<IUser, IBaseOrder> orders in ordersByEmployee)
				{
					// A user's list is created on first sight. Entries from a later call for the
					// same user are appended to it.
					if (!Items.ContainsKey(orders.Key))
					{
						Items[orders.Key] = new List<EmployeesNutritionReportItem>();
					}

					// Within one employee, entries from all orders, child entries included, are
					// merged per dish. Amounts are summed and prices averaged weighted by amount: 1
					// portion at 100 and 3 at 60 give an amount of 4 at 70.
					var newItems =
						from order in orders
						let orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order)
						let priceCategory = order.GetPriceCategory()
						from x in order.Items.WithIncludedChildren().Select(e => new { OrderEntry = e, Prices = orderPrices[e] })
						group x by x.OrderEntry.Dish into orderEntriesByDish
						let totalAmount = orderEntriesByDish.Sum(x => x.OrderEntry.Amount)
						let averagePrice = totalAmount != 0
							? orderEntriesByDish.Sum(x => x.OrderEntry.Amount * x.Prices.Price) / totalAmount
							: orderEntriesByDish.Average(x => x.Prices.Price)
						select new EmployeesNutritionReportItem(orderEntriesByDish.Key, totalAmount, averagePrice);
					Items[orders.Key].AddRange(newItems);
				}
			}

			public decimal GetReportSum(IUser user)
			{
				// An empty lookup result means the user has no entry, and the sum is zero.
				var result = Items.TryGetValue(user);
				if (!result.IsEmpty)
				{
					// Sums use amount times the averaged price, so with the figures above 4 × 70 =
					// 280, the amount charged.
					return result.Value.Sum(item => item.Amount * item.FixedPrice);
				}

				return decimal.Zero;
			}

			public decimal GetReportSum()
			{
				// The grand total covers every user, including the placeholder group.
				return Items.SelectMany(item => item.Value).Sum(ri => ri.Amount * ri.FixedPrice);
			}
		}

		/// <summary>
		/// One merged dish line. FixedPrice holds the amount-weighted average price passed in as
		/// salePrice.
		/// </summary>
		private sealed class EmployeesNutritionReportItem
		{
			public IProduct Dish { get; }

			public decimal Amount { get; }

			public decimal FixedPrice { get; }

			public EmployeesNutritionReportItem(IProduct dish, decimal amount, decimal salePrice)
			{
				// A null dish throws at once, because rendering and sorting read Dish.Name.
				if (dish == null)
				{
					throw new ArgumentNullException(nameof(dish));
				}
				Dish = dish;
				Amount = amount;
				FixedPrice = salePrice;
			}
		}
	}
}
