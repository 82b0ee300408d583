namespace Brarovo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Framework.Data;

    /// <summary>
    /// DTO для внешней команды. Информация о команде.
    /// </summary>
    [DataClass("CommandExecute")]
    [Obsolete("Выпилить после прекращения поддержки API V8")]
    public class CommandExecute
    {
        /// <summary>
        /// Leaves Name and Parameters null.
        /// </summary>
        public CommandExecute() {}

        public CommandExecute(string name)
        {
            this.name = name;
        }

        private string name;
        /// <summary>
        /// Stays null until set, because nothing in this class creates the list.
        /// </summary>
        private List<ParameterExecute> parameters;

        /// <summary>
        /// Название команды.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Коллекция параметров. Каждый параметр содержит имя и значение.
        /// </summary>
        public List<ParameterExecute> Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        public override string ToString()
        {
            // A null list and an empty list both give no parameter text. Each parameter is
            // formatted by its own ToString.
            var params_str = 
                Parameters != null && Parameters.Count > 0
                    ? String.Join(", ", Parameters)
                    : String.Empty;

            // Name "Pay" with parameters p1 and p2 gives "Pay (p1, p2)". Without parameters only
            // the name is returned, and it may be null.
            return params_str == String.Empty
                       ? name
                       : name + " (" + params_str + ")";
        }
    }
    // RequiredParameter is built from Brarovo.Data/RequiredParameter.cs (with the setters callers use): this copy stays out of the build.
#if REPEAT_OF_011_REQUIRED_PARAMETER

    /// <summary>
    /// Описание параметра внешней команды. Параметры также описываются в конфигурационном файле команды.
    /// </summary>
    [Obsolete("Выпилить после прекращения поддержки API V8")]
    public class RequiredParameter
    {
        /// <summary>
        /// Outside code must use the four-argument constructor. The private setters keep the values
        /// fixed after creation.
        /// </summary>
        private RequiredParameter () {}

        public RequiredParameter (string name, string resourceName, string resourceTip, string type)
        {
            Name = name;
            ResourceName = resourceName;
            ResourceTip = resourceTip;
            Type = type;
        }

        /// <summary>
        /// Имя параметра. Используется при исполнении команды.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Название парамтера для человека. Отображается в УРМ.
        /// </summary>
        public string ResourceName { get; private set; }

        /// <summary>
        /// Подсказка к параметру для человека. Отображается в УРМ.
        /// </summary>
        public string ResourceTip { get; private set; }

        /// <summary>
        /// Тип параметра (Constant, ParameterOrder, ParameterString...)
        /// </summary>
        public string Type { get; private set; }
    }
#endif
}
