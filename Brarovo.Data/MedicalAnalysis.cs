/*
 * Links an analysis type to an optional activation date. The constructor sets only the type, so
 * DateActivate stays null until it is assigned.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("MedicalAnalysis"), PublicAPI]
    public class MedicalAnalysis
    {
        /// <summary>
        /// Not null-checked, either in the constructor or in the setter.
        /// </summary>
        private MedicalAnalysisType type;

        private DateTime? dateActivate;

        protected MedicalAnalysis()
        {
        }

        public MedicalAnalysis(MedicalAnalysisType type)
        {
            this.type = type;
        }

        public MedicalAnalysisType Type
        {
            get => this.type;
            set => this.type = value;
        }

        public DateTime? DateActivate
        {
            get => this.dateActivate;
            set => this.dateActivate = value;
        }
    }
}
