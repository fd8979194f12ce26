/*
 * Converts positions between UTF-8 byte offsets and string indices, encoding the whole text per
 * call; equal lengths mean all-ASCII text, so the position returns unchanged.
 */
using System.Text;

namespace ElbeRix.Flow.Connector.Html2Pdf.Validation
{
    public static class PosConverter
    {
        public static int BytePosToStringPos(string text, int bytePos)
        {
            var bytes = Encoding.UTF8.GetBytes(text);

            if (text.Length == bytes.Length)
            {
                return bytePos;
            }

            // Counts chars decoded from the first bytePos bytes: in "éa", byte 2 maps to char 1.
            return Encoding.UTF8.GetCharCount(bytes, 0, bytePos);
        }

        public static int StringPosToBytePos(string text, int stringPos)
        {
            var bytes = Encoding.UTF8.GetBytes(text);

            if (text.Length == bytes.Length)
            {
                return stringPos;
            }

            // For "éa", index 1 covers the two-byte "é", giving 2.
            var subString = text.Substring(0, stringPos);
            var bytesStr = Encoding.UTF8.GetBytes(subString);
            return bytesStr.Length;
        }
    }
}
