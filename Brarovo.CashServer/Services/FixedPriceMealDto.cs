/*
 * Serializable carrier for a set of guest ids.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services
{
    [Serializable]
    public sealed class FixedPriceMealDto
    {
        /// <summary>
        /// Null until assigned; duplicate ids are stored once.
        /// </summary>
        public HashSet<Guid> Guests { get; set; }
    }
}
