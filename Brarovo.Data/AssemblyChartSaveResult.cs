/*
 * Result of saving an assembly chart: a status and, when a cycle was found, the list of products
 * that form it.
 */
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /** Результат сохранения сборочной карты */
    [DataClass( "AssemblyChartSaveResult" )]
    [PublicAPI]
    public class AssemblyChartSaveResult
    {
        /** Статус сохранения */
        AssemblyChartSaveStatus status;

        /** Цикл (если был найден) */
        List<Product> cycle;

        protected AssemblyChartSaveResult()
        {
        }

        /// <summary>
        /// Sets only status, so Cycle is null unless a caller assigns it afterwards.
        /// </summary>
        public AssemblyChartSaveResult( AssemblyChartSaveStatus status )
        {
            this.status = status;
        }

        /// <see cref="status"/>
        public AssemblyChartSaveStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Can be null, so readers should check it before iterating.
        /// </summary>
        public List<Product> Cycle
        {
            get { return cycle; }
            set { cycle = value; }
        }
    }
}
