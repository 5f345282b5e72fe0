/*
 * Converts ISO 8583 messages between a string array indexed by data element number and a
 * serialized form. Build turns the non-null entries into a 128-bit hex bitmap and appends each
 * element using the length tables filled by the constructor. Parse reads a byte array with one
 * running offset: first a 2-byte MTI and a 16-byte bitmap, then each element the bitmap marks, in
 * ascending element order. BeforeParse decodes hex text into bytes for Parse and labels the
 * results through the Fields enum. GetField127 packs the sub-elements of element 127 using its own
 * fixed-width table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BrilaRen
{
	 /// <summary>
	 /// Only Build reads instance state, namely the two length tables. Parse and the hex helpers
	 /// depend only on their arguments and the static digit map.
	 /// </summary>
	 public class Iso8583
	 {
		  /// <summary>
		  /// Maps each lowercase hex digit to its four-bit binary text. Any other character has no
		  /// key, so the lookup throws KeyNotFoundException.
		  /// </summary>
		  private static readonly Dictionary<char, string> HexCharacterToBinary = new Dictionary<char, string>()
		  {
			  { '0', "0000" },
			  { '1', "0001" },
			  { '2', "0010" },
			  { '3', "0011" },
			  { '4', "0100" },
			  { '5', "0101" },
			  { '6', "0110" },
			  { '7', "0111" },
			  { '8', "1000" },
			  { '9', "1001" },
			  { 'a', "1010" },
			  { 'b', "1011" },
			  { 'c', "1100" },
			  { 'd', "1101" },
			  { 'e', "1110" },
			  { 'f', "1111" }
		  };
		  /// <summary>
		  /// Indexed by data element number. A value of 1 or more makes Build treat the element as
		  /// variable length, and the value gives the number of decimal digits in its length
		  /// prefix. Zero means the element is fixed length.
		  /// </summary>
		  private readonly int[] _deVarLen = new int[255];
        /// <summary>
        /// Fixed output width per element, used by Build only when _deVarLen is below 1. A positive
        /// width right-aligns the value and fills with zeros on the left. A negative width
        /// left-aligns it and fills with spaces on the right. A zero width yields an empty string,
        /// so the element adds nothing.
        /// </summary>
        private readonly int[] _deFixLen = new int[255];

		  /// <summary>
		  /// Element 123 appears in both tables. Build treats it as variable length because it
		  /// checks _deVarLen first.
		  /// </summary>
		  public Iso8583()
		  {
            _deVarLen[35] = 2;
            _deVarLen[48] = 3;
            _deVarLen[55] = 3;
            _deVarLen[112] = 3;
            _deVarLen[113] = 3;
            _deVarLen[114] = 3;
            _deVarLen[115] = 3;
            _deVarLen[116] = 3;
            _deVarLen[117] = 3;
            _deVarLen[118] = 3;
            _deVarLen[119] = 3;
            _deVarLen[120] = 3;
            _deVarLen[121] = 4;
            _deVarLen[123] = 3;
            _deVarLen[124] = 2;
            _deVarLen[125] = 3;
            _deVarLen[127] = 3;

            _deFixLen[1] = 32;
            _deFixLen[3] = -6;
            _deFixLen[4] = 12;
            _deFixLen[7] = -14;
            _deFixLen[8] = 8;
            _deFixLen[11] = 6;
            _deFixLen[23] = 3;
            _deFixLen[37] = 23;
            _deFixLen[39] = -2;
            _deFixLen[41] = 8;
            _deFixLen[42] = 15;
            _deFixLen[43] = -20;
            _deFixLen[49] = -3;
            _deFixLen[52] = -16;
            _deFixLen[53] = 20;
            _deFixLen[61] = 19;
            _deFixLen[62] = 10;
            _deFixLen[63] = 19;
            _deFixLen[70] = 3;
            _deFixLen[122] = 16;
            _deFixLen[123] = 16;
            _deFixLen[126] = -8;
            _deFixLen[128] = 32;
		  }

		  /// <summary>
		  /// Returns the MTI followed by every non-null element in ascending number, with the
		  /// computed bitmap as element 1. The array must have at least 129 entries because indices
		  /// 0 to 128 are read. de[1] is overwritten with the bitmap, and the caller sees that
		  /// change. de[0] has no entry in either table, so the output contains only the MTI passed
		  /// in the mti argument.
		  /// </summary>
		  public string Build(ref string[] de, string mti)
		  {
			   string result = mti;
				string bits = "";

				// The bit for element n sits at position n-2, which gives 127 characters for
				// elements 2 through 128.
				for(int i = 2; i <= 128; i++)
				{
				  bits = bits + (de[i] != null? "1": "0");
				}
			   // The leading 1 marks a secondary bitmap. It makes the string exactly 128 bits,
			   // which convert to exactly 32 hex digits, so the PadLeft that follows changes
			   // nothing.
			   string bitmap = BinaryStringToHexString("1" + bits);
				bitmap = bitmap.PadLeft(2 * 16, '0');
				// The bitmap is stored back into de[1] so the loop below writes it out as element
				// 1. Element 1's fixed width of 32 keeps every digit.
				de[1] = bitmap;
				for (int i = 0; i <= 128; i++)
				{
				  if (de[i] != null)
				  {
							// The variable-length test comes first, so an element with a prefix
							// size ignores its _deFixLen entry.
							if (_deVarLen[i] < 1)
							{
							  string resField;
							  string padded;
							  if (_deFixLen[i] < 0)
							  {
									// Example: element 39 has width -2, so "0" becomes "0 ". A
									// value longer than the width keeps its leftmost characters.
									padded = de[i].PadRight(Math.Abs(_deFixLen[i]), ' ');
									resField = padded.Substring(0, Math.Abs(_deFixLen[i]));
							  }
							  else
							  {
									// Example: element 4 has width 12, so "1500" becomes
									// "000000001500". Element 11 has width 6, so "1234567" keeps
									// its rightmost six characters, "234567".
									padded = de[i].PadLeft(_deFixLen[i], '0');
									resField = padded.Substring(padded.Length - Math.Abs(_deFixLen[i]), Math.Abs(_deFixLen[i]));
							  }

							  result = result + resField;
							}
							else
							{
							  // The prefix is the value's character count in decimal, zero-padded
							  // to the prefix size: a 16-character element 35 gets "16". PadLeft
							  // never truncates, so a count with more digits than the prefix size
							  // is written in full.
							  string valueLength = de[i].Length.ToString();
							  string lengthPrefix = valueLength.PadLeft(_deVarLen[i], '0');
							  result = result + lengthPrefix + de[i];
							}
					  }
				}
				return result;
		  }

		  /// <summary>
		  /// Decodes hex text into bytes, parses them and returns one IsoField per non-null
		  /// element, labelled with the Fields description for its index. If Parse rejects the
		  /// message, the only entry is element 0: the MTI label with the value "Error".
		  /// </summary>
		  public List<IsoField> BeforeParse(string asciHex)
		  {
                
                var s = 0;
		          byte[] data;
		          // Text that contains a space is split into byte tokens such as "02 00". Each
		          // token must parse as hexadecimal, or Convert.ToByte throws.
		          if (asciHex.Contains(" "))
		          {
		              var strArr = asciHex.Split(' ');
		              data = strArr
		                  .Select(s1 => Convert.ToByte(s1, 16))
		                  .ToArray();
		          }
		          else
		          {
		              // Text without spaces is read two digits at a time, giving a byte count of
		              // half the trimmed length. With an odd digit count, Substring throws on the
		              // last pair.
		              var hlength = asciHex.Trim().Length;
		              data = new byte[hlength/2];
		              for (var i = 0; s < hlength; s += 2, i++)
		              {
		                  data[i] = Convert.ToByte(asciHex.Substring(s, 2), 16);
		              }
		          }

		          var msg = Parse( data);
		          var ret = new List<IsoField>();

		          // Indices that Parse leaves null are skipped, so the list holds only elements
		          // that were read, in ascending order.
		          for (int i = 0; i < msg.Length; i++)
		          {
		              if(msg[i] != null)
		                  ret.Add(new IsoField(i, Enumerations.GetEnumDescription((Enums.Fields)i), msg[i]));
		          }

		          return ret;
		  }

		  /// <summary>
		  /// Reads isOmsg with one cursor. fieldOffset is the start of the last element read and
		  /// fieldLength is its size in bytes, so each present element first moves the offset past
		  /// the previous one. Values are stored as uppercase hex text of the raw bytes, except
		  /// element 60. The bitmap may set bits only for the elements handled below. A set bit for
		  /// any other element is not skipped, and every later offset then lands inside that
		  /// element's bytes.
		  /// </summary>
		  public string[] Parse(byte[] isOmsg)
		  {
                
		      // Sized 255 like the build tables. Only indices assigned below become non-null, and
		      // BeforeParse skips the rest.
		      var field = new string[255];
				string aBitmapValue = "";
				int j;
				int i = 0;
				var fieldLength = 0;
				var fieldOffset = 0;

		      fieldLength = 2;
		        // The first two bytes become the MTI as four hex digits: 0x02 0x00 gives "0200".
		        // SubArray returns zero bytes for a range past the buffer's end, so a short
		        // message yields zero-filled strings rather than an exception.
		        field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);

		        i = 1;
		        fieldOffset = fieldOffset + fieldLength;
		        // The bitmap is always read as 16 bytes, and its first bit is never checked.
		        fieldLength = 16;
		        field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);

		        // Expanded to 128 characters of 0 and 1. The presence bit for element n is
		        // character n-1, which is what each test below reads.
		        aBitmapValue = HexStringToBinary(field[i]);

		        i = 2;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            // The one-byte length prefix is read by parsing its hex text as a decimal
		            // number. So 0x16 means 16, and a byte with a letter digit, such as 0x1A,
		            // throws FormatException.
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));
		            // This length counts digits packed two per byte. Rounding up turns 19 digits
		            // into 10 bytes.
		            fieldLength = (fieldLength + 1)/2;
		            // The offset steps past the prefix byte. The next element's advance by
		            // fieldLength then lands right after this value.
		            fieldOffset = fieldOffset + j;

		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 3;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 1;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 4;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            // Six bytes give 12 hex digits, the same width Build uses for element 4.
		            fieldLength = 6;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 6;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 6;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 7;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 5;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 9;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 4;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 11;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 4;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 14;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 2;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 18;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 2;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 22;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 2;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 23;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 2;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 25;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 1;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 35;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            // Element 35 has the same digit-count prefix as element 2: 0x37 means 37
		            // digits, read as 19 bytes.
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));
		            fieldLength = (fieldLength + 1)/2;
		            fieldOffset = fieldOffset + j;

		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 37;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 12; //per documentation
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 38;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 7; 

		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 39;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 2;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 41;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 5;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 42;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 4;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 43;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 1;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 47;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            // Here the decimal-read prefix already counts bytes, so it is not halved.
		            // Elements 48, 53, 54, 57, 58, 61, 90, 114, 115, 120 and 127 read their prefix
		            // the same way.
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));

		            fieldOffset = fieldOffset + j;

		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 48;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));

		            fieldOffset = fieldOffset + j;

		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 49;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 2;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 51;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 2;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 53;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));
		            
							fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 54;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));
		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 55;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 2;
		            // Two length bytes are joined as four hex digits and read in decimal, so 0x01
		            // 0x23 means 123 bytes. Elements 104, 111, 113 and 118 use the same prefix,
		            // and 122, 123 and 126 add a skip.
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)).Replace("-", string.Empty));
		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 57;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));
		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 58;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));
		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 59;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 15;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 60;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 7 ; 
		            // Only this element is stored as binary text: its 7 bytes become 56 characters
		            // of 0 and 1.
		            field[i] = HexStringToBinary((BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty)));
		        }

		        i = 61;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));

		            fieldOffset = fieldOffset + j;

		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 90;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));

		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 104;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
                
		            fieldOffset = fieldOffset + fieldLength;
		            j = 2;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)).Replace("-", string.Empty));

		            fieldOffset = fieldOffset + j;
                    // will enter byte length instead of Length of the field with decode
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 111;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 2;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)).Replace("-", string.Empty));

		            fieldOffset = fieldOffset + j;
                    // will enter byte length instead of Length of the field with decode
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 112;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 4;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 113;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 2;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)).Replace("-", string.Empty));

		            fieldOffset = fieldOffset + j;
                    // will enter byte length instead of Length of the field with decode
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 114;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));

		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 115;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength; 
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));

		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 116;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength; 
		            // Element 116 is a fixed 96-byte block, stored as 192 hex digits.
		            fieldLength = 96; 
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 117;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 10;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 118;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 2;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)).Replace("-", string.Empty));

		            fieldOffset = fieldOffset + j;
                    // will enter byte length instead of Length of the field with decode
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 119;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 1;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 120;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));

		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 121;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));
		            // The digit-count prefix is halved with rounding up, as for elements 2 and 35.
		            fieldLength = (fieldLength + 1)/2;
		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 122;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 2;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)).Replace("-", string.Empty));

		            fieldOffset = fieldOffset + j;
		            // The stored value skips the first three bytes of the counted body, but
		            // fieldLength keeps the full count, so the next element still starts after all
		            // of it. With a length of 20, bytes 3 through 19 are stored as 34 hex digits.
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset + 3, fieldLength - 3)).Replace("-", string.Empty);
		        }

		        i = 123;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 2;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)).Replace("-", string.Empty));
					  fieldOffset = fieldOffset + j;
		            // Element 123 uses the same three-byte skip within its counted length as
		            // element 122.
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset + 3, fieldLength - 3)).Replace("-", string.Empty);
		        }

		        i = 124;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            fieldLength = 2;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
		        }

		        i = 126;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 2;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)).Replace("-", string.Empty));
		            fieldOffset = fieldOffset + j;
		            // Element 126 uses the same three-byte skip as element 122.
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset + 3, fieldLength - 3)).Replace("-", string.Empty);
		        }

		        i = 127;
		        if (aBitmapValue.Substring(i - 1, 1) == "1")
		        {
		            fieldOffset = fieldOffset + fieldLength;
		            j = 1;
		            fieldLength = Convert.ToInt16(BitConverter.ToString(isOmsg.SubArray(fieldOffset, j)));

		            fieldOffset = fieldOffset + j;
		            field[i] = BitConverter.ToString(isOmsg.SubArray(fieldOffset, fieldLength)).Replace("-", string.Empty);
				  }

				  // The field array is returned only when element 115 is present and its hex text
				  // starts with this fixed prefix. Anything else, including a message without
				  // element 115, returns a one-entry array holding "Error".
				  return field[115] != null && field[115].StartsWith("A003435354") ? field : new string[] { "Error" };


		  }

		  /// <summary>
		  /// Expands each hex digit to four binary characters, so "A5" gives "10100101".
		  /// Char.ToLower lets the uppercase digits that BitConverter produces match the lowercase
		  /// keys. An empty string gives an empty result.
		  /// </summary>
		  public string HexStringToBinary(string hex)
		  {
		    var result = new StringBuilder();

			 for (var i = 0; i < hex.Length; i++)
			 {
				 result.Append(HexCharacterToBinary[Char.ToLower(hex[i])]);
			 }
		    return result.ToString();
		  }

		  /// <summary>
		  /// Left-pads the bit string with zeros to a whole number of bytes, then writes each 8-bit
		  /// group as two uppercase hex digits: "101" becomes "00000101" and then "05". An empty
		  /// input gives an empty string.
		  /// </summary>
		  private string BinaryStringToHexString(string binary)
		  {
		      StringBuilder result = new StringBuilder(binary.Length/8 + 1);
            int missingZeros = binary.Length % 8;
		      if (missingZeros != 0){
                binary = binary.PadLeft(((binary.Length/8) + 1) * 8, '0');
            } 
		      for (int i = 0; i < binary.Length; i += 8) {
		         string eightBits = binary.Substring(i, 8);
		         result.AppendFormat("{0:X2}", Convert.ToByte(eightBits, 2));                                   
		      }
		      return result.ToString();
		  }

		  /// <summary>
		  /// Packs the sub-elements of element 127 into fixed-width text, using a table built on
		  /// every call and the same sign rules as Build. Unlike Build, it has no length-prefix
		  /// branch, no leading bitmap bit and no MTI. The array needs at least 65 entries, and
		  /// de[1] is overwritten with the bitmap.
		  /// </summary>
		  public string GetField127(string[] de)
		  {
		      int[] _deFixLen127 = new int[64];

            _deFixLen127[1] = 16;
            _deFixLen127[2] = 10;
            _deFixLen127[3] = 14;
            _deFixLen127[4] = 12;
            _deFixLen127[5] = 12;
            _deFixLen127[6] = 2;
            _deFixLen127[7] = 12;
            _deFixLen127[8] = 12;
            _deFixLen127[9] = 12;
            _deFixLen127[10] = 1;
            _deFixLen127[11] = 1;
            _deFixLen127[12] = 12;
            _deFixLen127[13] = 12;
            _deFixLen127[14] = 2;
            _deFixLen127[15] = 12;
            _deFixLen127[16] = 12;
            _deFixLen127[17] = 12;
            _deFixLen127[18] = 12;
            _deFixLen127[19] = 12;
            _deFixLen127[20] = 12;
            _deFixLen127[21] = 12;
            _deFixLen127[22] = 1;
            _deFixLen127[23] = 1;
            _deFixLen127[25] = 12;
            _deFixLen127[26] = 12;
            _deFixLen127[27] = 2;
            _deFixLen127[28] = 1;
            _deFixLen127[29] = 10;
            _deFixLen127[30] = 6;
            _deFixLen127[31] = 1;
            _deFixLen127[33] = 2;
            _deFixLen127[34] = -8;
            _deFixLen127[35] = 5;
            _deFixLen127[36] = 2;
            _deFixLen127[37] = 2;
            _deFixLen127[38] = 12;
            
            string bits = "";
            // The bits for sub-elements 2 to 64 form a 63-bit number, which fits in a long.
            for (int i = 2; i <= 64; i++)
            {
                bits = bits + (de[i] != null ? "1" : "0");
            }
            string strOut = string.Empty;

            // X1 prints the number without leading zeros. Example: with only de[2] set the value
            // is 2^62, printed as "4000000000000000".
            string bitmap = string.Format("{0:X1}",Convert.ToInt64(bits,2));
            bitmap = bitmap.PadLeft(2 * 16, '0');
            // The bitmap is padded to 32 digits, but sub-element 1 has width 16, so only the
            // rightmost 16 digits are written. The output therefore carries a 64-bit bitmap whose
            // first bit is 0, because the value is below 2^63.
            de[1] = bitmap;
				for (var i = 0; i <= 64; i++)
				{
					 if (de[i] != null)
					 {
						string resField;
						string padded;

						// A sub-element with no table entry, such as 0, 24 or 32, has width zero
						// and adds nothing to the output.
						if (_deFixLen127[i] < 0)
						{
							padded = de[i].PadRight(Math.Abs(_deFixLen127[i]), ' ');
							resField = padded.Substring(0, Math.Abs(_deFixLen127[i]));
						}
						else
						{
							// Example: sub-element 6 has width 2, so "5" becomes "05". Sub-element
							// 34 has width -8, so its value is space-filled on the right instead.
							padded = de[i].PadLeft(_deFixLen127[i], '0');
							resField = padded.Substring(padded.Length - Math.Abs(_deFixLen127[i]), Math.Abs(_deFixLen127[i]));
						}

						strOut = strOut + resField;
						
					  }
				}
				return strOut;
			
		  }

		  /// <summary>
		  /// Turns each pair of hex digits into the character with that code, so "4142" gives "AB".
		  /// Any exception, such as from an odd-length string or a non-hex pair, is caught, and its
		  /// message is returned as if it were the decoded text.
		  /// </summary>
		  private static string ConvertHex2Ascii(string hexString, bool smart)
		  {
        try
        {
          string ascii = string.Empty;
      
          for (int i = 0; i < hexString.Length; i += 2)
          {
            string hs = hexString.Substring(i, 2);
            uint decval = System.Convert.ToUInt32(hs, 16);
            char character = System.Convert.ToChar(decval);
            ascii += character;
          }
          // With smart set, the text is spread over lines: each brace gets its own line, a comma
          // between quoted strings starts a new line, and a colon between quoted strings is
          // followed by a tab.
          if(smart)
          {
            ascii = ascii.Replace("{", "\n{\n");
            ascii = ascii.Replace("}", "\n}");

            ascii = ascii.Replace("\",\"", "\",\n\"");
            ascii = ascii.Replace("\":\"", "\":\t \"");
            ascii = ascii.Replace("\"expirationDate\":\t\"", "\"expirationDate\": \"");
          }
          return ascii;
        }
        catch (Exception ex)
        {
          return ex.Message;
        }
    }

		
         
    
}
}
