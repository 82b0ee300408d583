/*
 * Holds customer display options: an on/off flag, idle text, and a size given in characters and
 * rows. The class has only the implicit public constructor, which leaves the idle text empty,
 * while CreateDefaultSettings fills it from a resource string. Field-initializer defaults come
 * from the constants at the bottom of the class.
 */
using Brarovo.Data.Properties;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(DataClassName)]
    public class InternalCustomerDisplaySettings
    {
        #region fields

        [HasDefaultValue]
        private bool isEnabled = false;
        [HasDefaultValue]
        private string idleText = "";
        [HasDefaultValue]
        private int chars = DefaultCharacters;
        [HasDefaultValue]
        private int rows = DefaultRows;

        #endregion

        #region properties

        [Field(IsEnabledField)]
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        [Field(IdleTextField)]
        public string IdleText
        {
            get { return idleText; }
            set { idleText = value; }
        }

        [Field(CharsField)]
        public int Chars
        {
            get { return chars; }
            set { chars = value; }
        }

        [Field(RowsField)]
        public int Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        #endregion

        /// <summary>
        /// Sets the same flag and size as a plain new object (false, 20 and 2) but takes idleText
        /// from Resources.DeviceHierarchyBuildHierarchyWelcome instead of "". The object
        /// initializer can write private fields because it runs inside the class.
        /// </summary>
        public static InternalCustomerDisplaySettings CreateDefaultSettings()
        {
            return new InternalCustomerDisplaySettings()
            {
                isEnabled = false,
                chars = DefaultCharacters,
                rows = DefaultRows,
                idleText = Resources.DeviceHierarchyBuildHierarchyWelcome
            };
        }

        #region Constants

        /// <summary>
        /// These feed both the field initializers and CreateDefaultSettings, so changing one
        /// changes both.
        /// </summary>
        private const int DefaultCharacters = 20;
        private const int DefaultRows = 2;

        private const string DataClassName = "InternalCustomerDisplaySettings";

        private const string IsEnabledField = "IsEnabled";
        private const string IdleTextField = "IdleText";
        private const string CharsField = "Chars";
        private const string RowsField = "Rows";

        #endregion
    }
}
