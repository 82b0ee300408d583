/*
 * Names one supported command by code and display name, and also carries a Parameters list marked
 * obsolete. Which constructor is used decides what Parameters holds.
 */
using System;
using Brarovo.Framework.Data;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("SupportedCommand")]
    public class SupportedCommand
    {
        /// <summary>
        /// Starts as an empty list. The three-argument constructor replaces it with the caller's
        /// list object itself, which may be null, while the two-argument one keeps the empty list.
        /// </summary>
        [Obsolete("Выпилить после прекращения поддержки API V8")]
        public List<RequiredParameter> Parameters { get; private set; } = new List<RequiredParameter>();

        private string code;
        private string displayName;

        public SupportedCommand()
        {
        }

        public SupportedCommand(string code, string displayName, List<RequiredParameter> parameters)
        {
            Code = code;
            DisplayName = displayName;
            Parameters = parameters;
        }

        /// <summary>
        /// Writes the fields directly and leaves Parameters as the empty list from its initializer.
        /// </summary>
        public SupportedCommand(string code, string displayName)
        {
            this.code = code;
            this.displayName = displayName;
        }

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }
    }
}
