/*
 * Helpers for Phone values. Changing the main flag returns a new Phone instead of altering the
 * given one, and a phone list can be normalized so that its first entry, if any, is the only main
 * phone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class PhoneExtensions
    {
        public static Phone SetIsMainFlag(this Phone phone, bool isMain)
        {
            if(phone == null)
                throw new ArgumentNullException(nameof(phone));
            // The same instance is returned when the flag already matches, so no copy is made.
            if(phone.IsMain == isMain)
                return phone;
            return new Phone(phone.Number, isMain, phone.Comment);
        }

        public static IReadOnlyList<Phone> Normalize(this IEnumerable<Phone> phones)
        {
            if(phones == null)
                throw new ArgumentNullException(nameof(phones));
            
            // OrderByDescending keeps equal items in order, so main phones move to the front in
            // their original order. For example, [A, B main, C main] becomes [B, C, A], and then
            // only B stays main.
            var result = phones.OrderByDescending(p => p.IsMain).ToList();
            for(var i = 0; i < result.Count; i++)
                result[i] = result[i].SetIsMainFlag(i == 0);

            return result;
        }
    }
}
