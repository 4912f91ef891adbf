// Stand-in for the BigInteger class that Network.cs uses to build the RSA key of the config
// signature (PLAN D5): a number parsed from digits in a radix, handed out as the big-endian
// unsigned bytes that RSAParameters takes. The arithmetic is System.Numerics.BigInteger's.
// It lives in the global namespace because Network.cs names it without a using.

using System;

/// <summary>A non-negative whole number read from text, for RSA key parameters.</summary>
public class BigInteger
{
    readonly System.Numerics.BigInteger m_value;

    /// <summary>
    /// Parses digits (0-9, then a-z or A-Z for radixes above 10) in the given radix, 2 to 36.
    /// </summary>
    public BigInteger(string digits, int radix)
    {
        System.Numerics.BigInteger value = System.Numerics.BigInteger.Zero;
        foreach (char c in digits)
        {
            int digit = (c >= '0' && c <= '9') ? c - '0' : Char.ToLowerInvariant(c) - 'a' + 10;
            if (digit < 0 || digit >= radix)
                throw new FormatException("'" + c + "' is not a digit in radix " + radix + ".");
            value = value * radix + digit;
        }
        m_value = value;
    }

    /// <summary>
    /// The magnitude as big-endian bytes with no sign byte, as RSAParameters.Modulus and Exponent
    /// take it: 65537 gives 01 00 01.
    /// </summary>
    public byte[] getBytes()
    {
        // ToByteArray is little-endian two's complement: drop the sign byte a high bit adds,
        // then reverse.
        byte[] bytes = m_value.ToByteArray();
        int length = bytes.Length;
        if (length > 1 && bytes[length - 1] == 0)
            length--;
        byte[] result = new byte[length];
        for (int i = 0; i < length; i++)
            result[i] = bytes[length - 1 - i];
        return result;
    }
}
