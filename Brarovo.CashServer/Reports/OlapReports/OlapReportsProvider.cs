/*
 * Converts template-side OLAP report settings (report type, grouping fields, aggregates and
 * filters) into data-layer types and sends them synchronously to the OLAP report service. It then
 * wraps the returned reports so templates read rows and totals through OlapReportItem. BuildReport
 * passes the settings as separate arguments, and BuildReports first packs each settings object
 * into an OlapReportSetting. An unsupported report type or filter criteria throws
 * ArgumentOutOfRangeException before any service call. When a row value is read, a per-type table
 * turns raw codes and ids into template enums and wrapped entities, and any other requested type
 * falls back to a plain dictionary read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

using Brarovo.Data;
using Brarovo.Data.V3;

using IxteMex.PrintTemplates.Reports.TemplateModels;
using IxteMex.PrintTemplates.Reports.OlapReports;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using PaymentGroup = IxteMex.PrintTemplates.RmsEntityWrappers.PaymentGroup;

using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Reports.OlapReports
{
	using OlapReports = global::Brarovo.Data.OlapReports;
	using DishDeletionStatus = global::IxteMex.PrintTemplates.Reports.TemplateModels.DishDeletionStatus;

	/// <summary>
	/// Провайдер OLAP-отчётов.
	/// </summary>
	internal sealed class OlapReportsProvider : IOlapReportsProvider
	{
		private readonly WrapContext wrapContext;

		internal OlapReportsProvider(WrapContext wrapContext)
		{
			if (wrapContext == null)
				throw new ArgumentNullException("wrapContext");

			this.wrapContext = wrapContext;
		}

		/// <summary>Построить отчёт.</summary>
		/// <param name="reportSettings">Параметры OLAP-отчёта.</param>
		/// <returns>OLAP-отчёт.</returns>
		public IOlapReport BuildReport(OlapReportSettings reportSettings)
		{
			if (reportSettings == null)
				throw new ArgumentNullException("reportSettings");

			// The type is converted before the filters, so an unsupported report type fails before
			// any filter is looked at.
			OlapReports reportType = ConvertReportType(reportSettings.ReportType);

			// A null criteria value makes ConvertFilterCriteria throw, which aborts the whole
			// report rather than skipping that filter.
			var filtersCriterias = reportSettings.Filters
				.ToDictionary(kvp => kvp.Key, kvp => ConvertFilterCriteria(kvp.Value));

			// CallSync blocks the calling thread until the service returns the built report.
			Brarovo.Data.Report report = ServiceClientFactory.OlapReportService.BuildReport(reportType, true, reportSettings.GroupByRowFields, reportSettings.GroupByColumnFields,
					reportSettings.AggregateFields, filtersCriterias).CallSync();

			return new OlapReport(report, wrapContext);
		}

		/// <summary>Построить набор отчётов.</summary>
		/// <param name="reportsSettings">Параметры отчётов.</param>
		/// <returns>Список отчётов.</returns>
		public List<IOlapReport> BuildReports(IEnumerable<OlapReportSettings> reportsSettings)
		{
			if (reportsSettings == null)
				throw new ArgumentNullException("reportsSettings");

			// Each converted setting is wrapped in ByValue before the batch call, and every
			// returned report is wrapped in its own OlapReport.
			var settings = reportsSettings.Select(reportSettings => new ByValue<OlapReportSetting>(ConvertReportSettings(reportSettings))).ToList();
			return ServiceClientFactory.OlapReportService.BuildReports(settings, true).CallSync()
				.Select(report => (IOlapReport)new OlapReport(report, wrapContext)).ToList();
		}

		private static OlapReportSetting ConvertReportSettings(OlapReportSettings reportSettings)
		{
			if (reportSettings == null)
				throw new ArgumentNullException("reportSettings");

			OlapReports reportType = ConvertReportType(reportSettings.ReportType);
			// Each call gets a fresh random Guid and an empty name, so the same settings never
			// produce an identical OlapReportSetting twice.
			var res = new OlapReportSetting(Guid.NewGuid(), new LocalizableValue(""), reportType);
			res.GroupByRowFields.AddRange(reportSettings.GroupByRowFields);
			res.GroupByColFields.AddRange(reportSettings.GroupByColumnFields);
			res.AggregateFields.AddRange(reportSettings.AggregateFields);

			res.Filters.AddRange(reportSettings.Filters.ToDictionary(kvp => kvp.Key, kvp => ConvertFilterCriteria(kvp.Value)));
			return res;
		}

		private static OlapReports ConvertReportType(OlapReportType reportType)
		{
			// Only Sales, Transactions and Deliveries are mapped, and any other enum value throws.
			switch (reportType)
			{
				case OlapReportType.Sales: return OlapReports.SALES;
				case OlapReportType.Transactions: return OlapReports.TRANSACTIONS;
				case OlapReportType.Deliveries: return OlapReports.DELIVERIES;
				default: throw new ArgumentOutOfRangeException("reportType", reportType, "Report type not supported");
			}
		}

		private static FilterCriteria ConvertFilterCriteria(OlapReportFilterCriteria criteria)
		{
			if (criteria == null)
				throw new ArgumentNullException("criteria");

			// The date-range case is tested before the generic range case, so a criteria object
			// that passes both casts is converted as a date range.
			var dateRangeCriteria = criteria as OlapReportFilterDateRangeCriteria;
			if (dateRangeCriteria != null)
			{
				// The third argument, the period type, is left unset; the inclusive flags are copied
				// separately so open and closed bounds survive conversion.
				return new FilterDateRangeCriteria(dateRangeCriteria.From, dateRangeCriteria.To, default(DatePeriod))
				{
					IncludeLow = dateRangeCriteria.FromInclusive,
					IncludeHigh = dateRangeCriteria.ToInclusive
				};
			}

			// Same handling as the date-range case, with no period argument.
			var rangeCriteria = criteria as OlapReportFilterRangeCriteria;
			if (rangeCriteria != null)
			{
				return new FilterRangeCriteria(rangeCriteria.From, rangeCriteria.To)
				{
					IncludeLow = rangeCriteria.FromInclusive,
					IncludeHigh = rangeCriteria.ToInclusive
				};
			}

			var excludeValuesCriteria = criteria as OlapReportFilterExcludeValuesCriteria;
			if (excludeValuesCriteria != null)
			{
				var res = new FilterExcludeValuesCriteria();
				// Values are copied into a new set, so duplicates collapse under default equality
				// and later changes to the source collection do not reach the filter.
				res.Values = new HashSet<object>(excludeValuesCriteria.Values);
				return res;
			}

			var includeValuesCriteria = criteria as OlapReportFilterIncludeValuesCriteria;
			if (includeValuesCriteria != null)
			{
				var res = new FilterIncludeValuesCriteria();
				res.Values = new HashSet<object>(includeValuesCriteria.Values);
				return res;
			}

			// A criteria subtype not matched above reaches this throw.
			throw new ArgumentOutOfRangeException("criteria", criteria, "Criteria not supported");
		}

		private sealed class OlapReport : IOlapReport
		{
			internal OlapReport(Brarovo.Data.Report report, WrapContext wrapContext)
			{
				if (report == null)
					throw new ArgumentNullException("report");
				if (wrapContext == null)
					throw new ArgumentNullException("wrapContext");

				// All data rows are wrapped eagerly, once, when the report is constructed.
				Data = report.Data.Select(reportItem => new OlapReportItem(reportItem, wrapContext)).ToList<IOlapReportItem>();

				// Summary is keyed by dictionaries of grouping values, and the entry whose key
				// dictionary is empty is taken as the totals. If no such entry exists, Totals
				// stays null.
				Dictionary<string, object> totalsKey = report.Summary.Select(kvp => kvp.Key).FirstOrDefault(dict => dict.Count == 0);
				// The lookup uses the same key instance found above, so it matches whatever
				// equality Summary's dictionary uses for that key.
				Totals = totalsKey == null ? null : new OlapReportItem(report.Summary[totalsKey], wrapContext);
			}

			[SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
			private sealed class OlapReportItem : IOlapReportItem
			{
				/// <summary>
				/// Keyed by the exact T requested in GetValue. Each entry reads the raw value
				/// stored under the field and converts it. The entity entries expect a Guid, look
				/// it up among the server entities and wrap the result through the shared
				/// WrapContext.
				/// </summary>
				private static readonly Dictionary<Type, Func<string, OlapReportItem, object>> GetValueOverrides =
					new Dictionary<Type, Func<string, OlapReportItem, object>>
					{
						{
							typeof (IProduct), (field, olapReportItem) =>
							{
								var dishId = olapReportItem.reportItem.GetValue<Guid>(field);
								var product = ServiceFactory.Instance.ServerEntities.TryGet<Services.Data.IProduct>(dishId);
								return olapReportItem.wrapContext.NullSafeWrapOrGetWrapped(product);
							}
						},
						{
							typeof (IRemovalType), (field, olapReportItem) =>
							{
								var writeOffReasonId = olapReportItem.reportItem.GetValue<Guid>(field);
								var writeOff = ServiceFactory.Instance.ServerEntities.TryGet<Services.Data.IRemovalType>(writeOffReasonId);
								return olapReportItem.wrapContext.NullSafeWrapOrGetWrapped(writeOff);
							}
						},
						{
							typeof (IPaymentType), (field, olapReportItem) =>
							{
								var paymentTypeId = olapReportItem.reportItem.GetValue<Guid>(field);
								var paymentType = ServiceFactory.Instance.ServerEntities.TryGet<Services.Data.IPaymentType>(paymentTypeId);
								return olapReportItem.wrapContext.NullSafeWrapOrGetWrapped(paymentType);
							}
						},
						{
							typeof (PaymentGroup), (field, olapReportItem) =>
								ParsePaymentGroup(olapReportItem.reportItem.GetValue<string>(field))
						},
						{
							typeof (PaymentGroup?), (field, olapReportItem) =>
							{
								var value = olapReportItem.reportItem.GetValue<string>(field);
								return string.IsNullOrWhiteSpace(value) ? (PaymentGroup?) null : ParsePaymentGroup(value);
							}
						},
						{
							typeof (OrderPaymentTransactionType?), (field, olapReportItem) =>
							{
								// Only the nullable transaction type is registered, so
								// GetValue<OrderPaymentTransactionType> without ? skips this
								// parsing and uses the plain dictionary read.
								var value = olapReportItem.reportItem.GetValue<string>(field);
								return string.IsNullOrWhiteSpace(value) ? (OrderPaymentTransactionType?) null : ParseOrderPaymentTransactionType(value);
							}
						},
						{
							typeof(DishDeletionStatus), (field, olapReportItem) =>
								ParseDishDeletionStatus(olapReportItem.reportItem.GetValue<global::Brarovo.Data.DishDeletionStatus>(field))
						}
					};

				/// <summary>
				/// The match is exact and case-sensitive, and "WRITEOFF" maps to
				/// PaymentGroup.Credit. Null or any other string throws.
				/// </summary>
				private static PaymentGroup ParsePaymentGroup(string value)
				{
					switch (value)
					{
						case "CASH": return PaymentGroup.Cash;
						case "CARD": return PaymentGroup.CreditCard;
						case "WRITEOFF": return PaymentGroup.Credit;
						case "NON_CASH": return PaymentGroup.NonCash;
					}

					throw new ArgumentOutOfRangeException("value", value, "Cannot parse payment group");
				}

				/// <summary>
				/// Ten exact codes are accepted, so a lower-case or unknown code, or null, throws.
				/// </summary>
				private static OrderPaymentTransactionType ParseOrderPaymentTransactionType(string value)
				{
					switch (value)
					{
						case "CASH": return OrderPaymentTransactionType.Cash;
						case "CARD": return OrderPaymentTransactionType.Card;
						case "CREDIT": return OrderPaymentTransactionType.Credit;
						case "ON_THE_HOUSE": return OrderPaymentTransactionType.OnTheHouse;
						case "PREPAY_CLOSED": return OrderPaymentTransactionType.PrepayClosed;
						case "PREPAY": return OrderPaymentTransactionType.Prepay;
						case "PREPAY_RETURN": return OrderPaymentTransactionType.PrepayReturn;
						case "PREPAY_CLOSED_RETURN": return OrderPaymentTransactionType.PrepayClosedReturn;
						case "REVENUE_RETURN": return OrderPaymentTransactionType.RevenueReturn;
						case "TIPS": return OrderPaymentTransactionType.Tips;
					}

					throw new ArgumentOutOfRangeException("value", value, "Cannot parse transaction type");
				}

				/// <summary>
				/// The data-layer status is mapped member by member to the template enum, and a
				/// value outside these three throws.
				/// </summary>
				private static DishDeletionStatus ParseDishDeletionStatus(global::Brarovo.Data.DishDeletionStatus value)
				{
					if (value == global::Brarovo.Data.DishDeletionStatus.DELETED_WITHOUT_WRITEOFF)
					{
						return DishDeletionStatus.DELETED_WITHOUT_WRITEOFF;
					}
					if (value == global::Brarovo.Data.DishDeletionStatus.DELETED_WITH_WRITEOFF)
					{
						return DishDeletionStatus.DELETED_WITH_WRITEOFF;
					}
					if (value == global::Brarovo.Data.DishDeletionStatus.NOT_DELETED)
					{
						return DishDeletionStatus.NOT_DELETED;
					}

					throw new ArgumentOutOfRangeException("value", value, "Cannot parse dish deletion status");
				}

				private readonly Dictionary<string, object> reportItem;
				private readonly WrapContext wrapContext;

				internal OlapReportItem(Dictionary<string, object> reportItem, WrapContext wrapContext)
				{
					if (reportItem == null)
						throw new ArgumentNullException("reportItem");
					if (wrapContext == null)
						throw new ArgumentNullException("wrapContext");

					this.reportItem = reportItem;
					this.wrapContext = wrapContext;
				}

				/// <summary>
				/// Returns the raw stored value without the conversions of GetValue. A field
				/// missing from the row throws KeyNotFoundException.
				/// </summary>
				public object this[string field]
				{
					get
					{
						if (field == null)
							throw new ArgumentNullException("field");

						return reportItem[field];
					}
				}

				public T GetValue<T>(string field)
				{
					if (field == null)
						throw new ArgumentNullException("field");

					// The lookup needs an exact type match, so only the types registered in
					// GetValueOverrides get conversion.
					Maybe<Func<string, OlapReportItem, object>> valueGetter = GetValueOverrides.TryGetValue(typeof(T));
					if (!valueGetter.HasValue)
						return reportItem.GetValue<T>(field);
					// The converter returns a boxed object that is cast back to T. For example,
					// GetValue<PaymentGroup?> on the string "CASH" yields a boxed
					// PaymentGroup.Cash, which unboxes to a PaymentGroup? holding Cash.
					return (T) valueGetter.Value(field, this);
				}
			}

			/// <summary>
			/// Filled once in the constructor; the private setter keeps templates from replacing
			/// the list.
			/// </summary>
			public List<IOlapReportItem> Data { get; private set; }

			public IOlapReportItem Totals { get; private set; }
		}
	}
}
