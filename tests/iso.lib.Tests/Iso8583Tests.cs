/*
 * Pins down Iso8583's wire format with xUnit: Build's padding, trimming and length prefixes,
 * GetField127's sub-bitmap, BeforeParse on spaced or run-together hex, and Parse's BCD lengths,
 * binary field 60 and rejection of a bad field 115. Expectations are literal strings, so any
 * change to a field's format must update them.
 */
using System;
using System.Linq;
using BrilaRen;
using Xunit;

namespace BrilaRen.Tests
{
    public class Iso8583Tests
    {
        // 0200 with fields 2, 4, 11, 41 and 115 (A0 03 "CST"), bit 1 set as Build sets it.
        private const string Sample =
            "02 00 D0 20 00 00 00 80 00 00 00 00 00 00 00 00 20 00 16 45 80 00 00 00 00 00 01 " +
            "00 00 00 00 15 00 00 00 00 42 12 34 56 78 90 05 A0 03 43 53 54";

        /// <summary>
        /// Spaces are stripped first because Convert.FromHexString accepts only an unbroken run of
        /// hex digits.
        /// </summary>
        private static byte[] Bytes(string hex) => Convert.FromHexString(hex.Replace(" ", ""));

        [Fact]
        public void BuildPadsCutsAndPrefixesFieldsAfterMtiAndBitmap()
        {
            var de = new string[129];
            de[3] = "1";
            de[4] = "1500";
            de[11] = "1234567";
            de[35] = "4580000000000001=2512";
            de[41] = "1234";
            de[43] = "ACME STORE TEL AVIV ISRAEL";
            de[49] = "376";
            de[127] = "ABC";

            var message = new Iso8583().Build(ref de, "0200");

            // Bit 1 is set because field 127 needs the secondary half; B0 marks fields 1, 3 and 4,
            // and the final 02 marks field 127.
            const string bitmap = "B020000020A080000000000000000002";
            Assert.Equal(bitmap, de[1]);
            // Fixed fields are fitted to length: field 3 is space-padded to six, field 11 keeps
            // its last six digits, field 41 is zero-padded to eight and field 43 is cut to twenty.
            // Fields 35 and 127 get two- and three-digit length prefixes.
            Assert.Equal("0200" + bitmap + "1     " + "000000001500" + "234567" + "21" + "4580000000000001=2512" +
                "00001234" + "ACME STORE TEL AVIV " + "376" + "003ABC", message);
        }

        [Fact]
        public void GetField127GivesSubBitmapThenPaddedSubElements()
        {
            var sub = new string[65];
            sub[2] = "123";
            sub[34] = "AB";

            // Sub-bitmap bits 2 and 34 are set; element 2 is zero-padded on the left to ten and
            // element 34 is space-padded on the right to eight.
            Assert.Equal("4000000040000000" + "0000000123" + "AB      ", new Iso8583().GetField127(sub));
        }

        [Fact]
        public void BeforeParseReadsSpacedAndRunTogetherHexAlike()
        {
            var iso = new Iso8583();
            var expected = new[]
            {
                (0, "Message Type Indicator", "0200"),
                (1, "Bitmap", "D0200000008000000000000000002000"),
                (2, "Primary Account Number (PAN)", "4580000000000001"),
                (4, "Amount, transaction", "000000001500"),
                (11, "System Trace Number", "00000042"),
                (41, "Card Acceptor Terminal Identification (TID)", "1234567890"),
                (115, "Advice/Request Message Text", "A003435354")
            };

            // Both forms must yield the same fields, so spaces in the input are ignored.
            foreach (var hex in new[] { Sample, Sample.Replace(" ", "") })
            {
                Assert.Equal(expected, iso.BeforeParse(hex).Select(f => (f.No, f.Field, f.Value)));
            }
        }

        [Fact]
        public void ParseReadsBcdLengthsSkippedBytesAndBinaryField60()
        {
            // Fields 35 (5 digits in 3 bytes), 55 (two-byte length), 60 (binary), 115, 126 (first 3 bytes dropped), 127.
            var field = new Iso8583().Parse(Bytes(
                "01 00 80 00 00 00 20 00 02 10 00 00 00 00 00 00 20 06 " +
                "05 12 34 50 00 03 9F 02 01 80 00 00 00 00 00 01 05 A0 03 43 53 54 " +
                "00 05 01 02 03 AB CD 02 EE FF"));

            Assert.Equal("0100", field[0]);
            // Length 5 counts digits, so three bytes are read and the pad nibble stays in the
            // value.
            Assert.Equal("123450", field[35]);
            Assert.Equal("9F0201", field[55]);
            // Binary field 60 comes back as eight binary digits per byte.
            Assert.Equal("10000000" + new string('0', 40) + "00000001", field[60]);
            Assert.Equal("A003435354", field[115]);
            Assert.Equal("ABCD", field[126]);
            Assert.Equal("EEFF", field[127]);
        }

        [Theory]
        [InlineData("02 00 D0 20 00 00 00 80 00 00 00 00 00 00 00 00 00 00 16 45 80 00 00 00 00 00 01 00 00 00 00 15 00 00 00 00 42 12 34 56 78 90")]
        [InlineData("02 00 D0 20 00 00 00 80 00 00 00 00 00 00 00 00 20 00 16 45 80 00 00 00 00 00 01 00 00 00 00 15 00 00 00 00 42 12 34 56 78 90 05 A0 03 43 53 58")]
        [InlineData("02 00 D0 20 00 00 00 80 00 00 00 00 00 00 00 00 20 00 16 45 80 00 00 00 00 00 01 00 00 00 00 15 00 00 00 00 42 12 34 56 78 90 05 A0 03")]
        public void ParseGivesErrorWithoutCstTagInField115(string hex)
        {
            // A missing field 115, different text after A0 03, or bytes ending right after A0 03
            // each make Parse return only Error.
            Assert.Equal(new[] { "Error" }, new Iso8583().Parse(Bytes(hex)));
        }
    }
}
