/*
 * An hourly compensation rate: a service product plus a fixed list of week-time intervals where it
 * applies. It is built either from a product and intervals directly, or from a server rate. In the
 * second case a caller-supplied function converts the product and each server interval is wrapped
 * as an Interval. ContainsIntervalFor checks whether any interval covers a given week time.
 * Equality needs the same product instance and intervals that match under SetEqual.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Ставка почасовой компенсации 
    /// </summary>
    public sealed class Rate : IEquatable<Rate>
    {
        private readonly ReadOnlyCollection<Interval> intervals;

        private readonly IProduct rateService;

        private Rate() { }

        public Rate(IProduct rateService, IEnumerable<Interval> intervals)
        {
            if (rateService == null)
                throw new ArgumentNullException("rateService");
            if (intervals == null)
                throw new ArgumentNullException("intervals");

            this.rateService = rateService;
            // ToArray copies the input, so later changes to the caller's sequence do not reach
            // this rate.
            this.intervals = intervals.ToArray().AsReadOnly();
        }

        internal Rate(Brarovo.Data.Rate rate, Func<Brarovo.Data.Product, IProduct> productConverter)
        {
            if (rate == null)
                throw new ArgumentNullException("rate");
            if (productConverter == null)
                throw new ArgumentNullException("productConverter");
            // Both server members must be present. A null ServiceRate or Intervals raises
            // ArgumentException naming rate.
            if (rate.ServiceRate == null)
                throw new ArgumentException("ServiceRate is null", "rate");
            if (rate.Intervals == null)
                throw new ArgumentException("Intervals is null", "rate");
            rateService = productConverter(rate.ServiceRate);
            // Each server interval becomes a new Interval, kept in the server's order.
            intervals = Array.AsReadOnly(rate.Intervals.Select(interval => new Interval(interval)).ToArray());
        }

        public ReadOnlyCollection<Interval> Intervals
        {
            get { return intervals; }
        }

        public IProduct RateService
        {
            get { return rateService; }
        }

        /// <summary>
        /// Возвращает true, если в ставке содержится интервал для заданного шага недели.
        /// </summary>
        /// <param name="weekTime">Шаг недели.</param>
        public bool ContainsIntervalFor(WeekTime weekTime)
        {
            // An empty interval list returns false for every week time.
            return intervals.Any(interval => interval.Includes(weekTime));
        }

        public bool Equals(Rate other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // The product is compared by reference, not with Equals. Two rates whose products are
            // equal objects but different instances are therefore unequal.
            return ReferenceEquals(rateService, other.rateService) &&
                   intervals.SetEqual(other.intervals);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Any object that is not a Rate gives false before the cast.
            return obj is Rate && Equals((Rate) obj);
        }

        public override int GetHashCode()
        {
            // Only the product hash and the interval count are used. Equal rates therefore hash
            // alike, and rates that differ only in intervals of the same count collide.
            return rateService.GetHashCode() * 397 ^ intervals.Count.GetHashCode();
        }

        public static bool operator ==(Rate left, Rate right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Rate left, Rate right)
        {
            return !Equals(left, right);
        }
    }
}
