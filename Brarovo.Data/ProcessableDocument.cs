/*
 * Adds nothing to AbstractDocument except a distinct abstract type for documents handled from a
 * script. Its three constructors (empty, with status, without status) forward straight to the
 * base.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Базовый класс документов, которые можно обрабатывать из скрипта
    /// </summary>
    [DataClassAttribute("ProcessableDocument")]
    public abstract class ProcessableDocument : AbstractDocument
    {
        protected ProcessableDocument()
            : base()
        {
        }

        protected ProcessableDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status)
            : base(id, dateIncoming, documentNumber, status)
        {
        }

        protected ProcessableDocument(Guid id, DateTime dateIncoming, string documentNumber)
            : base(id, dateIncoming, documentNumber)
        {
        }
    }
}
