/*
 * Encodes bytes as Base32 text over a 32-character alphabet and decodes such text back to bytes,
 * without adding or accepting padding. Both directions walk a bit cursor through the input and
 * output at once: each loop step moves as many bits as fit before either the current input unit or
 * the current output unit is full. Null maps to null and empty maps to empty in both directions.
 */
using System;
using System.Text;

namespace CytaTro.Utils
{
	public static class Base32
	{
		const int InByteSize = 8;
		const int OutByteSize = 5;
		static private readonly string base32Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

		static public string ToBase32String(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}
			if (bytes.Length == 0)
			{
				return string.Empty;
			}
			// Capacity is an estimate only; one byte (8 bits) yields two characters, not one.
			StringBuilder sb = new StringBuilder((bytes.Length * InByteSize) / OutByteSize);
			int i = 0;
			int bitsUsedInByte = 0;
			byte index = 0;
			int bitsInIndex = 0;
			while (i < bytes.Length)
			{
				int bitsToTake = Math.Min(InByteSize - bitsUsedInByte, OutByteSize - bitsInIndex);
				index <<= bitsToTake;
				index |= (byte)(bytes[i] >> (InByteSize - (bitsUsedInByte + bitsToTake)));
				bitsUsedInByte += bitsToTake;
				if (bitsUsedInByte >= InByteSize)
				{
					i++;
					bitsUsedInByte = 0;
				}
				bitsInIndex += bitsToTake;
				if (bitsInIndex >= OutByteSize)
				{
					// Bits already emitted stay in the byte-sized index above bit 4, so the mask
					// keeps just the five that choose the character.
					index &= 31;
					sb.Append(base32Chars[index]);
					bitsInIndex = 0;
				}
			}
			// Leftover bits are left-aligned and zero-filled, e.g. byte 0xFF gives '7' (31) then
			// 111 shifted to 11100 (28), '4', so "74".
			if (bitsInIndex > 0)
			{
				index <<= (OutByteSize - bitsInIndex);
				index &= 31;
				sb.Append(base32Chars[index]);
			}
			return sb.ToString();
		}

		static public byte[] FromBase32String(string base32String)
		{
			if (base32String == null)
			{
				return null;
			}
			if (base32String == string.Empty)
			{
				return new byte[0];
			}

			string base32 = base32String.ToUpperInvariant();
			// Whole bytes only: "74" gives 10 bits, one byte (255), and the two spare bits are
			// dropped; a single character gives zero bytes and throws.
			var output = new byte[((base32.Length * OutByteSize) / InByteSize)];
			if (output.Length == 0)
			{
				throw new ArgumentException("Input string is not long enough to decode");
			}

			int charPosition = 0;
			int bitsUsedInChar = 0;
			int outputPosition = 0;
			int bitsInOutputByte = 0;
			while (outputPosition < output.Length)
			{
				int index = base32Chars.IndexOf(base32[charPosition]);
				if (index < 0)
				{
					// Reports the character as given, before upper-casing.
					throw new ArgumentException(string.Format("Invalid character: {0}", base32String[charPosition]));
				}
				int bitsToTake = Math.Min(OutByteSize - bitsUsedInChar, InByteSize - bitsInOutputByte);
				output[outputPosition] <<= bitsToTake;
				output[outputPosition] |= (byte)(index >> (OutByteSize - (bitsUsedInChar + bitsToTake)));
				bitsInOutputByte += bitsToTake;
				if (bitsInOutputByte >= InByteSize)
				{
					outputPosition++;
					bitsInOutputByte = 0;
				}
				bitsUsedInChar += bitsToTake;
				if (bitsUsedInChar >= OutByteSize)
				{
					charPosition++;
					bitsUsedInChar = 0;
				}
			}
			return output;
		}
	}
}
