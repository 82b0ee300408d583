using System;
using System.Xml.Serialization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("RequiredParameter")]
    public class RequiredParameter
    {
        private string name;
        private string resourceName;
        private string resourceTip;
        private string type;

        public RequiredParameter()
        { }
        /// <summary>
        /// Stores the four values as given, with no checks; any of them may be null.
        /// </summary>
        public RequiredParameter(string name, string resourceName, string resourceTip, string type)
        {
            this.name = name;
            this.resourceName = resourceName;
            this.resourceTip = resourceTip;
            this.type = type;
        }

        /// <summary>
        /// Имя параметра-строки, которая сохраняется как значение IntegrationLibkrary.ParametrValues[name]
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// ResourceKey ресурса, который будет хранится в параметре name
        /// </summary>
        public string ResourceName
        {
            get { return resourceName; }
            set { resourceName = value; }
        }

        /// <summary>
        /// ResourceKey ресурса описывающего в форме настроек интеграционной библиотеки, что предполагается
        /// передавать в параметр, определенный в name. 
        /// </summary>
        public string ResourceTip
        {
            get { return resourceTip; }
            set { resourceTip = value; }
        }

        /// <summary>
        /// Kept as a free-form string and never checked against a known set of types here.
        /// </summary>
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
