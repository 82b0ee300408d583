/*
 * Writes an optional header row and then data rows to a text file, joining each row's values with
 * the delimiter given at construction.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Brarovo.Framework.Common;

namespace Brarovo.Common.Csv
{
    public class CsvStream
    {
        /// <summary>
        /// Fixed per instance and used for both header and record rows.
        /// </summary>
        readonly string delimiter;

        public CsvStream(string delimiter)
        {
            this.delimiter = delimiter;
        }

        public void WriteToFile(string path, IEnumerable<string> headers, IEnumerable<IEnumerable<string>> records)
        {
            // specifying encoding is not obvious behaviour:
            // http://msdn.microsoft.com/en-us/library/70k9y7sh%28v=vs.110%29.aspx
            // it is required to write the RIGHT codepage to the file (not just utf-8)
            using (var sw = new StreamWriter(path, false, Encoding.Default))
            {
                // An empty header or record sequence writes nothing for that part, and an existing
                // file at the path is overwritten rather than appended to.
                if (headers.Any())
                {
                    sw.WriteLine(headers.ToArray().Join(delimiter));
                }

                if (records.Any())
                {
                    // Each record becomes exactly one line, in the order the sequence yields them.
                    records.ToList().ForEach(r => sw.WriteLine(CreateRecordLine(r)));
                }
            }
        }

        string CreateRecordLine(IEnumerable<string> list)
        {
            return list.Join(delimiter);
        }
    }
}
