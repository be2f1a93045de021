/*
 * Checks the SnsComObject3 helpers that work without a connection: text splitting, hex splitting
 * with a concatenation header, English detection, and conversions among strings, bytes and hex.
 * The expected values carry the part sizes. English fits 160 characters in one message and 134
 * with a UDHI header. Chinese fits 70 and 67. Without UDHI, an "n/N-" prefix is counted inside the
 * 160 or 70. Binary parts with UDHI hold 154 bytes.
 */
using System;
using TORRERO.SNSCOMSERVER;
using Xunit;

namespace SNSCOMSERVER.Tests
{
    /// <summary>
    /// The jobs of SnsComObject3 that need no server: splitting, English detection, conversions.
    /// </summary>
    public class HelperJobTests
    {
        private readonly SnsComObject3 m_sns = new SnsComObject3();

        /// <summary>
        /// The copies are joined without a separator, so Repeat("FF ", 320) is 960 characters
        /// ending in a space.
        /// </summary>
        private static string Repeat(string strText, int nTimes)
        {
            return String.Concat(System.Linq.Enumerable.Repeat(strText, nTimes));
        }

        [Fact]
        public void SplitEnglishText_WithAndWithoutUdhi()
        {
            string strText = new string('a', 300);

            Assert.Equal(3, m_sns.GetTotalSplit(strText, true, true));
            Assert.Equal(new string('a', 134), m_sns.GetSplitSMS(strText, true, 1, 3, true));
            Assert.Equal(new string('a', 32), m_sns.GetSplitSMS(strText, true, 3, 3, true));

            // Without UDHI the four-character prefix takes room from the 160: 156 characters in
            // part 1 and the remaining 144 in part 2.
            Assert.Equal(2, m_sns.GetTotalSplit(strText, false, true));
            Assert.Equal("1/2-" + new string('a', 156), m_sns.GetSplitSMS(strText, false, 1, 2, true));
            Assert.Equal("2/2-" + new string('a', 144), m_sns.GetSplitSMS(strText, false, 2, 2, true));
        }

        [Fact]
        public void SplitEnglishText_EscapedCharactersShrinkTheParts()
        {
            // 160 plain characters fit one message; one escape among them does not.
            Assert.Equal(1, m_sns.GetTotalSplit(new string('a', 160), true, true));
            // A brace and a newline each count as two, so 159 + 2 = 161 goes past 160.
            Assert.Equal(2, m_sns.GetTotalSplit(new string('a', 159) + "{", true, true));
            Assert.Equal(2, m_sns.GetTotalSplit(new string('a', 159) + "\n", true, true));

            // One escape in the first 134 characters pulls the part back to 133.
            string strText = "{" + new string('a', 200);
            Assert.Equal(2, m_sns.GetTotalSplit(strText, true, true));
            Assert.Equal("{" + new string('a', 132), m_sns.GetSplitSMS(strText, true, 1, 2, true));
            // Part 1 took 133 characters, so part 2 holds the remaining 201 - 133 = 68.
            Assert.Equal(new string('a', 68), m_sns.GetSplitSMS(strText, true, 2, 2, true));
        }

        [Fact]
        public void SplitChineseText_WithAndWithoutUdhi()
        {
            // One Chinese part holds 70 characters. With UDHI, 100 characters split 67 + 33.
            // Without UDHI, the prefix leaves 66 of the 70.
            string strShort = new string('中', 70);
            Assert.Equal(1, m_sns.GetTotalSplit(strShort, true, false));
            Assert.Equal(strShort, m_sns.GetSplitSMS(strShort, true, 1, 1, false));

            string strText = new string('中', 100);
            Assert.Equal(2, m_sns.GetTotalSplit(strText, true, false));
            Assert.Equal(new string('中', 33), m_sns.GetSplitSMS(strText, true, 2, 2, false));
            Assert.Equal(2, m_sns.GetTotalSplit(strText, false, false));
            Assert.Equal("1/2-" + new string('中', 66), m_sns.GetSplitSMS(strText, false, 1, 2, false));
        }

        [Fact]
        public void SplitText_EmptyTextHasNoParts()
        {
            // Null and empty text give 0 parts, and the split of empty text is null, not "".
            Assert.Equal(0, m_sns.GetTotalSplit(null, true, true));
            Assert.Equal(0, m_sns.GetTotalSplit("", false, false));
            Assert.Null(m_sns.GetSplitSMS("", true, 1, 1, true));
        }

        [Fact]
        public void SplitHex_BinaryPartsCarryTheConcatenationHeader()
        {
            string strHex = Repeat("FF ", 320);

            // The 960 characters hold 320 bytes. With UDHI they split 154, 154 and 12, so three
            // parts; without UDHI they make two. Parts come back as lowercase hex pairs joined by
            // spaces, header first.
            Assert.Equal(3, m_sns.GetTotalSplitHexMessage(1, strHex, strHex.Length));
            Assert.Equal(2, m_sns.GetTotalSplitHexMessage(0, strHex, strHex.Length));
            // Part 3 of 3 holds what is left after two parts of 154 bytes; serial 300 is 0x2c.
            Assert.Equal("05 00 03 2c 03 03" + Repeat(" ff", 12), m_sns.GetSplitHexMessage(1, strHex, strHex.Length, 300, 3, 3));
            // Without UDHI there is no header.
            Assert.Equal("ff ff", m_sns.GetSplitHexMessage(0, "FFFF", 4, 1, 1, 1));
        }

        [Fact]
        public void SplitHex_EnglishPartsShrinkForEscapes()
        {
            // 150 letters and 10 braces fit 160 bytes but need 170 with escapes: two parts.
            string strHex = Repeat("61", 150) + Repeat("7B", 10);

            // Escaped bytes count twice against the 154 bytes of room. Part 1 holds 150 letters
            // and two braces, 150 + 2×2 = 154, which leaves eight braces for part 2.
            Assert.Equal(2, m_sns.GetTotalSplitHexMessage(1, strHex, strHex.Length));
            string strPart1 = m_sns.GetSplitHexMessage(1, strHex, strHex.Length, 1, 1, 2);
            Assert.Equal("05 00 03 01 02 01" + Repeat(" 61", 150) + " 7b 7b", strPart1);
            Assert.Equal("05 00 03 01 02 02" + Repeat(" 7b", 8), m_sns.GetSplitHexMessage(1, strHex, strHex.Length, 1, 2, 2));
        }

        [Fact]
        public void SplitHex_BadHexGivesNoPart()
        {
            // Any pair that is not hex makes the whole part null.
            Assert.Null(m_sns.GetSplitHexMessage(1, "ZZ 00", 5, 1, 1, 1));
        }

        [Fact]
        public void EnglishDetection_TextBytesHexAndSpecialSymbols()
        {
            // Carriage return, newline, tab and tilde count as English. A control character such
            // as U+0007 does not, and null text counts as English.
            Assert.True(m_sns.IsPureEnglishMessage("Hello, world!\r\n\t~"));
            Assert.False(m_sns.IsPureEnglishMessage("Hello 中文"));
            Assert.False(m_sns.IsPureEnglishMessage("bell\u0007"));
            Assert.True(m_sns.IsPureEnglishMessage(null));

            // Bytes 0x0A and 0x7F pass as English; 0x80 and the escape byte 0x1B do not.
            Assert.True(m_sns.IsPureEnglishByteArray(new byte[] { 0x41, 0x0A, 0x7F }));
            Assert.False(m_sns.IsPureEnglishByteArray(new byte[] { 0x41, 0x80 }));
            Assert.False(m_sns.IsPureEnglishByteArray(new byte[] { 0x1B }));

            Assert.True(m_sns.IsPureEnglishHexString("48 65 6C 6C 6F"));
            Assert.False(m_sns.IsPureEnglishHexString("4E2D6587"));

            // The nine counted symbols are { } [ ] ~ ^ | \ and the newline. Text that is not pure
            // English counts 0 even with braces in it.
            Assert.Equal(9, m_sns.CountPureEnglishSpecialSymbol("a{b}c[d]e~f^g|h\\i\n"));
            Assert.Equal(0, m_sns.CountPureEnglishSpecialSymbol("中{}"));
        }

        [Fact]
        public void IsPureEnglishMessage_RejectsU0080LikeTheByteVersion()
        {
            Assert.False(m_sns.IsPureEnglishByteArray(new byte[] { 0x80 }));
            Assert.False(m_sns.IsPureEnglishMessage("\u0080"));
            Assert.True(m_sns.IsPureEnglishMessage("\u007F"));
        }

        [Fact]
        public void Conversions_Utf16BeAndAsciiToBytesAndHexAndBack()
        {
            // Each UTF-16 big-endian code unit is high byte first, and every hex pair is followed
            // by a space, including the last.
            byte[] byteUcs2 = m_sns.ToUcs16BeByteArray("A中");
            Assert.Equal(new byte[] { 0x00, 0x41, 0x4E, 0x2D }, byteUcs2);
            Assert.Equal("00 41 4E 2D ", m_sns.GetUcs16BeHexString("A中"));
            Assert.Equal("A中", m_sns.GetStringFromUcs16BeByteArray(byteUcs2));

            Assert.Equal(new byte[] { 0x48, 0x69 }, m_sns.ToAsciiByteArray("Hi"));
            Assert.Equal("48 69 ", m_sns.GetAsciiHexString("Hi"));
            // The ASCII reading is Big5, so Big5 bytes of Chinese come back as text.
            Assert.Equal("Hi中", m_sns.GetStringFromAsciiByteArray(new byte[] { 0x48, 0x69, 0xA4, 0xA4 }));
            // Null bytes give an empty hex string.
            Assert.Equal("", m_sns.GetHexStringFromByteArray(null));

            // Pure English counts one byte per character, so "abc" is 3. "ab中" is not pure
            // English, so each of its three characters counts two, giving 6.
            Assert.Equal(3, m_sns.GetByteArrayLength("abc"));
            Assert.Equal(6, m_sns.GetByteArrayLength("ab中"));
        }

        [Fact]
        public void GetByteArrayFromHexString_WithAndWithoutSpacesAndOnBadHex()
        {
            byte[] byteExpected = { 0x0A, 0xFF, 0x10 };
            Assert.Equal(byteExpected, m_sns.GetByteArrayFromHexString("0A FF 10"));
            Assert.Equal(byteExpected, m_sns.GetByteArrayFromHexString("0aff10"));
            // A lone trailing digit is dropped, so "0AFF1" gives two bytes.
            Assert.Equal(new byte[] { 0x0A, 0xFF }, m_sns.GetByteArrayFromHexString("0AFF1"));

            // Non-hex pairs, a double space, a single digit and null each give null.
            Assert.Null(m_sns.GetByteArrayFromHexString("0A ZZ"));
            Assert.Null(m_sns.GetByteArrayFromHexString("0A  FF"));
            Assert.Null(m_sns.GetByteArrayFromHexString("A"));
            Assert.Null(m_sns.GetByteArrayFromHexString(null));
        }
    }
}
