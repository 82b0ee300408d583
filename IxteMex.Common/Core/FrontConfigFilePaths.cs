using System;
using System.IO;

namespace IxteMex.Common.Core
{
    /// <summary>
    /// Пути к конфигурационным файлам.
    /// </summary>
    public static class FrontConfigFilePaths
    {
        /// <summary>
        /// Конфиг для log4net.
        /// </summary>
        public static string Log
        {
            get
            {
                // The path is resolved against the application base directory, not the working
                // directory, so a launch from elsewhere still finds it. It is rebuilt on every
                // read.
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config/log4net.config");
            }
        }
        
        /// <summary>
        /// Конфиг для Unity (контейнер зависимостей).
        /// </summary>
        public static string Unity
        {
            get
            {
                // This is resolved the same way as Log, relative to the base directory.
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config/unity.config");
            }
        }
    }
}
