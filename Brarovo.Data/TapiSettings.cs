/*
 * Holds the TAPI settings: an enable flag, how lines are filtered, a line-matching regular
 * expression, a map of observed lines and a phone format. Only the enable flag and the regex have
 * initializers. FilterType stays null unless it is passed to the second constructor, and the
 * dictionary and phone format start as null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TapiSettings")]
    public class TapiSettings
    {
        public TapiSettings() { }

        public TapiSettings(TapiLinesFilterType filterType)
        {
            this.filterType = filterType;
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public TapiLinesFilterType FilterType
        {
            get { return filterType; }
            set { filterType = value; }
        }

        public String LinesFilterRegex
        {
            get { return linesFilterRegex; }
            set { linesFilterRegex = value; }
        }

        public Dictionary<String, String> ObservableLines
        {
            get { return observableLines; }
            set { observableLines = value; }
        }

        public String PhoneFormat
        {
            get { return phoneFormat; }
            set { phoneFormat = value; }
        }

        [HasDefaultValue] private Boolean enabled = false;
        private TapiLinesFilterType filterType;
        /// <summary>
        /// The escaped literal holds the pattern CO000(\d+), which matches e.g. CO00012 and
        /// captures 12.
        /// </summary>
        [HasDefaultValue] private String linesFilterRegex = "CO000(\\d+)";
        private Dictionary<String, String> observableLines;
        private String phoneFormat;
    }
}
