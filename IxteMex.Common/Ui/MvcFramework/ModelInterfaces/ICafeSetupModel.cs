/*
 * Exposes read-only venue setup: the legal name, session and kitchen settings, a reserve table
 * preparation time, a through-input flag and a taxes label.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ICafeSetupModel
    {
        /// <summary>
        /// Юридическое название предприятия
        /// </summary>
        string LegalName { get; }

        ICafeSessionSettings CafeSessionSettings { get; }
        
        TimeSpan ReserveTablePrepareTime { get; }
        
        IRestaurantKitchenSettings RestaurantKitchenSettings { get; }

        bool ThroughInputEnabled { get; }

        IEgaisSettings EgaisSettings { get; }

        /// <summary>
        /// Read-only and keyed by int, so callers can look up custom course names but cannot add
        /// any through it.
        /// </summary>
        IReadOnlyDictionary<int, string> CourseCustomNames { get; }
        
        string TotalTaxesLabel { get; }
    }
}
