/*
 * A StringWriter whose Encoding property reports the encoding passed to its constructor instead of
 * the default.
 */
using System.Text;
using System.IO;

namespace Assets.Scripts.Utility
{
    public sealed class StringWriterWithEncoding : StringWriter
    {
        private readonly Encoding encoding;

        public StringWriterWithEncoding(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public override Encoding Encoding
        {
            get { return encoding; }
        }
    }
}
