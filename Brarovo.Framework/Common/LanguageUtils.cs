using System;

namespace Brarovo.Framework.Common
{
    public static class LanguageUtils
    {
        /// <summary>
        /// The form of a word for the count by the Russian rule: the first for 1, 21, 31...; the
        /// second for 2-4, 22-24...; the third for the rest (0, 5-20, 25-30...).
        /// </summary>
        public static string SelectWordFormAccordingToCount(this int count, string one, string few, string many)
        {
            var lastTwo = Math.Abs(count % 100);
            var last = lastTwo % 10;
            if (lastTwo >= 11 && lastTwo <= 14)
                return many;
            if (last == 1)
                return one;
            return last >= 2 && last <= 4 ? few : many;
        }

        /// <summary>As the overload with three forms, the forms given in one text separated by semicolons; a missing form is the last one given.</summary>
        public static string SelectWordFormAccordingToCount(this int count, string forms)
        {
            if (forms == null)
                throw new ArgumentNullException(nameof(forms));
            var parts = forms.Split(';');
            string Form(int index) => parts[Math.Min(index, parts.Length - 1)];
            return SelectWordFormAccordingToCount(count, Form(0), Form(1), Form(2));
        }
    }
}
