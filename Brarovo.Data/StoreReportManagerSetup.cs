/*
 * Holds one saved report layout: its name, the layout as an XML string, the user who created it
 * and whether it is shared. The public constructor sets all four, and each can be changed
 * afterwards. No member checks its value, so a null name or layout is stored as given.
 * StoreReportManagerSetupList keeps these in string-keyed maps.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StoreReportManagerSetup")]
    public class StoreReportManagerSetup
    {
        #region Constructors

        protected StoreReportManagerSetup()
        {
        }

        public StoreReportManagerSetup(string name, string layoutXML, User userCreator, bool isShared)
        {
            this.name = name;
            this.layoutXML = layoutXML;
            this.userCreator = userCreator;
            this.isShared = isShared;
        }

        #endregion

        private string name;

        public String Name
        {
            get { return name; }
            set { name = value; }
        }


        private string layoutXML;

        public String LayoutXML
        {
            get { return layoutXML; }
            set { layoutXML = value; }
        }


        private User userCreator;

        public User UserCreator
        {
            get { return userCreator; }
            set { userCreator = value; }
        }


        private bool isShared;

        public bool IsShared
        {
            get { return isShared; }
            set { isShared = value; }
        }
    }
}
