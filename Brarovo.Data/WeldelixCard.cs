/*
 * Card entity derived from BaseCard that keeps a number, a PIN and an optional int type. All three
 * are plain get/set pairs with no checks, so any of them may be null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("WeldelixCard")]
    public class WeldelixCard : BaseCard
    {
        private string number;

        private string pin;

        private int? type;

        protected WeldelixCard()
        { }

        public WeldelixCard(string number, string pin, int? type)
        {
            this.number = number;
            this.pin = pin;
            this.type = type;
        }

        public string Number { get => number; set => number = value; }

        public string Pin { get => pin; set => pin = value; }

        public int? Type { get => type; set => type = value; }
    }
}
