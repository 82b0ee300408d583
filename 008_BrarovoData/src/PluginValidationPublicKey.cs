/*
 * Holds a named public key as three plain strings: its data, its name and its algorithm type. Each
 * can be set freely, with no checks.
 */
namespace Brarovo.Data
{
    using Framework.Data;

    
    [DataClass("PluginValidationPublicKey")]
    public class PluginValidationPublicKey
    {
        private string name;

        private string data;

        private string algorithmType;

        /// <summary>
        /// Leaves all three fields null. Because it is protected, only derived classes can call it
        /// directly.
        /// </summary>
        protected PluginValidationPublicKey() {}

        /// <summary>
        /// Sets only Data. Name and AlgorithmType stay null until they are assigned.
        /// </summary>
        public PluginValidationPublicKey(string data)
        {
            this.data = data;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Data
        {
            get { return data; }
            set { data = value; }
        }

        public string AlgorithmType
        {
            get { return algorithmType; }
            set { algorithmType = value; }
        }
    }
}
