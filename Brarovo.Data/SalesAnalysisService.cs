namespace Brarovo.Data 
{
    /// <summary>
    /// Данные для отчетов анализа продаж.
    /// </summary>
    internal class SalesAnalysisService : ISalesAnalysisService
    {
        /// <summary>
        /// One caller per remote method of the "salesAnalysis" service; both share the same
        /// trailing argument layout.
        /// </summary>
        readonly RemoteMethodCaller buildCaller;
        readonly RemoteMethodCaller buildReportsCaller;

        /// <exclude />
        internal SalesAnalysisService()
        {
            buildCaller = new RemoteMethodCaller("salesAnalysis", "build");
            // Build declares seven arguments; every overload of Build passes an array whose order
            // must match these declarations one for one.
            buildCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            buildCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            buildCaller.AddArg("xyzAnalysisInterval", typeof(XyzAnalysisInterval));
            // The filters are Guid sets; as the method docs state, a null set means no filtering
            // on that dimension, so callers must pass null rather than an empty set to mean "all".
            buildCaller.AddArg("storeFilter", typeof(System.Collections.Generic.HashSet<System.Guid>));
            buildCaller.AddArg("groupFilter", typeof(System.Collections.Generic.HashSet<System.Guid>));
            buildCaller.AddArg("categoryFilter", typeof(System.Collections.Generic.HashSet<System.Guid>));
            // isFoodcostReport switches between a food-cost report (true) and a financial-result
            // report (false) on the same method.
            buildCaller.AddArg("isFoodcostReport", typeof(bool));
            // buildReports takes the same arguments as build, with a second "base" date range
            // inserted right after the first one.
            buildReportsCaller = new RemoteMethodCaller("salesAnalysis", "buildReports");
            buildReportsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            buildReportsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            // The base range is the earlier period the current one is compared with; the server
            // returns reports for both periods in the list.
            buildReportsCaller.AddArg("baseDateFrom", typeof(System.Nullable<System.DateTime>));
            buildReportsCaller.AddArg("baseDateTo", typeof(System.Nullable<System.DateTime>));
            buildReportsCaller.AddArg("xyzAnalysisInterval", typeof(XyzAnalysisInterval));
            buildReportsCaller.AddArg("storeFilter", typeof(System.Collections.Generic.HashSet<System.Guid>));
            buildReportsCaller.AddArg("groupFilter", typeof(System.Collections.Generic.HashSet<System.Guid>));
            buildReportsCaller.AddArg("categoryFilter", typeof(System.Collections.Generic.HashSet<System.Guid>));
            buildReportsCaller.AddArg("isFoodcostReport", typeof(bool));
        }

        /// <summary>
        /// Отчет за указанный период.
        /// </summary>
        /// <param name="dateFrom">
        /// <para>Дата начала периода.</para>
        /// </param>
        /// <param name="dateTo">
        /// <para>Дата окончания периода.</para>
        /// </param>
        /// <param name="xyzAnalysisInterval">
        /// <para>Параметры интервалов XYZ-анализа.</para>
        /// </param>
        /// <param name="storeFilter">
        /// <para>Хранилища, по которым отбирать данные (null - все хранилища).</para>
        /// </param>
        /// <param name="groupFilter">
        /// <para>Группы (номенклатурные), по которым отбирать данные (null - все группы).</para>
        /// </param>
        /// <param name="categoryFilter">
        /// <para>Категории (номенклатурные), по которым отбирать данные (null - все категории).</para>
        /// </param>
        /// <param name="isFoodcostReport">
        /// <para>Если значение true, то формируется фудкост отчет, по сути, пищевая стоимость. А если значение false, то формируется финансовый результат отчет.</para>
        /// </param>
        /// <returns>
        /// <para>Отчет анализа продаж.</para>
        /// </returns>
        public IServiceMethodCall<SalesAnalysisReport> Build(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport)
        {
            // The positions in this array map by index onto the seven AddArg declarations; for
            // example, index 3 must be storeFilter and index 6 isFoodcostReport.
            return buildCaller.CreateCall<SalesAnalysisReport>(new object[] { dateFrom, dateTo, xyzAnalysisInterval, storeFilter, groupFilter, categoryFilter, isFoodcostReport });
        }

        /// <summary>
        /// <para>Отчет за текущий и предыдущий периоды.</para>
        /// <v>9.7.6117</v> <p>Сервер всегда возвращает отчет за предыдущий и текущий периоды.</p>
        /// </summary>
        /// <param name="dateFrom">
        /// <para>Дата начала текущего периода.</para>
        /// </param>
        /// <param name="dateTo">
        /// <para>Дата окончания текущего периода.</para>
        /// </param>
        /// <param name="baseDateFrom">
        /// <para>Дата начала предыдущего периода.</para>
        /// </param>
        /// <param name="baseDateTo">
        /// <para>Дата окончания предыдущего периода.</para>
        /// </param>
        /// <param name="xyzAnalysisInterval">
        /// <para>Параметры интервалов XYZ-анализа.</para>
        /// </param>
        /// <param name="storeFilter">
        /// <para>Хранилища, по которым отбирать данные (null - все хранилища).</para>
        /// </param>
        /// <param name="groupFilter">
        /// <para>Группы (номенклатурные), по которым отбирать данные (null - все группы).</para>
        /// </param>
        /// <param name="categoryFilter">
        /// <para>Категории (номенклатурные), по которым отбирать данные (null - все категории).</para>
        /// </param>
        /// <param name="isFoodcostReport">
        /// <para>Если значение true, то формируется фудкост отчет, по сути, пищевая стоимость. А если значение false, то формируется финансовый результат отчет.</para>
        /// </param>
        /// <returns>
        /// <para>Список отчетов анализа продаж.</para>
        /// </returns>
        public IServiceMethodCall<System.Collections.Generic.List<SalesAnalysisReport>> BuildReports(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Nullable<System.DateTime> baseDateFrom, System.Nullable<System.DateTime> baseDateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport)
        {
            // There are nine values here: current range, base range, interval, three filters and
            // the report kind. Swapping dateFrom and baseDateFrom would compile but request the
            // wrong periods.
            return buildReportsCaller.CreateCall<System.Collections.Generic.List<SalesAnalysisReport>>(new object[] { dateFrom, dateTo, baseDateFrom, baseDateTo, xyzAnalysisInterval, storeFilter, groupFilter, categoryFilter, isFoodcostReport });
        }

        /// <summary>
        /// Отчет за указанный период.
        /// </summary>
        /// <param name="dateFrom">
        /// <para>Дата начала периода.</para>
        /// </param>
        /// <param name="dateTo">
        /// <para>Дата окончания периода.</para>
        /// </param>
        /// <param name="xyzAnalysisInterval">
        /// <para>Параметры интервалов XYZ-анализа.</para>
        /// </param>
        /// <param name="storeFilter">
        /// <para>Хранилища, по которым отбирать данные (null - все хранилища).</para>
        /// </param>
        /// <param name="groupFilter">
        /// <para>Группы (номенклатурные), по которым отбирать данные (null - все группы).</para>
        /// </param>
        /// <param name="categoryFilter">
        /// <para>Категории (номенклатурные), по которым отбирать данные (null - все категории).</para>
        /// </param>
        /// <param name="isFoodcostReport">
        /// <para>Если значение true, то формируется фудкост отчет, по сути, пищевая стоимость. А если значение false, то формируется финансовый результат отчет.</para>
        /// </param>
        /// <returns>
        /// <para>Отчет анализа продаж.</para>
        /// </returns>
        public void Build(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport, AsyncErrorHandler errorHandler, System.Action<SalesAnalysisReport> resultHandler)
        {
            // The error handler comes before the result handler in this signature but is passed
            // last to CallAsync.
            buildCaller.CallAsync<SalesAnalysisReport>(new object[] { dateFrom, dateTo, xyzAnalysisInterval, storeFilter, groupFilter, categoryFilter, isFoodcostReport }, resultHandler, errorHandler);
        }

        /// <summary>
        /// <para>Отчет за текущий и предыдущий периоды.</para>
        /// <v>9.7.6117</v> <p>Сервер всегда возвращает отчет за предыдущий и текущий периоды.</p>
        /// </summary>
        /// <param name="dateFrom">
        /// <para>Дата начала текущего периода.</para>
        /// </param>
        /// <param name="dateTo">
        /// <para>Дата окончания текущего периода.</para>
        /// </param>
        /// <param name="baseDateFrom">
        /// <para>Дата начала предыдущего периода.</para>
        /// </param>
        /// <param name="baseDateTo">
        /// <para>Дата окончания предыдущего периода.</para>
        /// </param>
        /// <param name="xyzAnalysisInterval">
        /// <para>Параметры интервалов XYZ-анализа.</para>
        /// </param>
        /// <param name="storeFilter">
        /// <para>Хранилища, по которым отбирать данные (null - все хранилища).</para>
        /// </param>
        /// <param name="groupFilter">
        /// <para>Группы (номенклатурные), по которым отбирать данные (null - все группы).</para>
        /// </param>
        /// <param name="categoryFilter">
        /// <para>Категории (номенклатурные), по которым отбирать данные (null - все категории).</para>
        /// </param>
        /// <param name="isFoodcostReport">
        /// <para>Если значение true, то формируется фудкост отчет, по сути, пищевая стоимость. А если значение false, то формируется финансовый результат отчет.</para>
        /// </param>
        /// <returns>
        /// <para>Список отчетов анализа продаж.</para>
        /// </returns>
        public void BuildReports(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Nullable<System.DateTime> baseDateFrom, System.Nullable<System.DateTime> baseDateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<SalesAnalysisReport>> resultHandler)
        {
            // Array order is identical to the prepared-call overload and must be kept in step with
            // the constructor declarations.
            buildReportsCaller.CallAsync<System.Collections.Generic.List<SalesAnalysisReport>>(new object[] { dateFrom, dateTo, baseDateFrom, baseDateTo, xyzAnalysisInterval, storeFilter, groupFilter, categoryFilter, isFoodcostReport }, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<SalesAnalysisReport> Build(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return buildCaller.Call<SalesAnalysisReport>(new object[] { dateFrom, dateTo, xyzAnalysisInterval, storeFilter, groupFilter, categoryFilter, isFoodcostReport }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<SalesAnalysisReport>> BuildReports(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Nullable<System.DateTime> baseDateFrom, System.Nullable<System.DateTime> baseDateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            // The task overload forwards the same nine-value array, adding asyncState and the
            // optional timeout.
            return buildReportsCaller.Call<System.Collections.Generic.List<SalesAnalysisReport>>(new object[] { dateFrom, dateTo, baseDateFrom, baseDateTo, xyzAnalysisInterval, storeFilter, groupFilter, categoryFilter, isFoodcostReport }, asyncState, requestTimeout);
        }
    }
}
