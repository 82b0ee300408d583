/*
 * Abstract document base that adds a set of departments to AbstractDocument. Its three
 * constructors forward to the base, and none of them creates the set, so Departments is null until
 * assigned.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Базовый класс документов в стиле Delphi-Data, с подразделениями
    /// </summary>
    [DataClassAttribute("StubDocument")]
    public abstract class StubDocument : AbstractDocument
    {
        /// <summary>
        /// As a HashSet, it keeps each department at most once by its equality. The getter returns
        /// the live set, not a copy.
        /// </summary>
        private HashSet<DepartmentEntity> departments;

        protected StubDocument()
            : base()
        {
        }

        protected StubDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status)
            : base(id, dateIncoming, documentNumber, status)
        {
        }

        protected StubDocument(Guid id, DateTime dateIncoming, string documentNumber)
            : base(id, dateIncoming, documentNumber)
        {
        }

        /// <summary>
        /// Список подразделений, на которые распространяется документ
        /// </summary>
        public HashSet<DepartmentEntity> Departments
        {
            get
            {
                return departments;
            }
            set
            {
                departments = value;
            }
        }   
    }
}
