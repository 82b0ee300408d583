/*
 * Root persisted entity describing a kind of medical analysis by a name, an integer duration and a
 * code, each a plain field with a setter that does no checking.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity, DataClass("MedicalAnalysisType"), PublicAPI]
    public class MedicalAnalysisType : PersistedEntity
    {
        private string name;

        /// <summary>
        /// Plain int with no stated unit and no range check; zero or negative values are stored as
        /// given.
        /// </summary>
        private int duration;

        private string code;

        protected MedicalAnalysisType()
        {
        }

        public MedicalAnalysisType(Guid id, string name, int duration, string code) : base(id)
        {
            this.name = name;
            this.duration = duration;
            this.code = code;
        }

        /// <summary>
        /// Leaves name and code null and duration at 0.
        /// </summary>
        public MedicalAnalysisType(Guid id) : base(id)
        {
        }

        public string Name
        {
            get => this.name;
            set => this.name = value;
        }

        public int Duration
        {
            get => this.duration;
            set => this.duration = value;
        }

        public string Code
        {
            get => this.code;
            set => this.code = value;
        }
    }
}
