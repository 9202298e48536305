/*
 * Obscures text by XOR-ing its UTF-8 bytes with a repeating key and Base64-encoding the result.
 * XOR undoes itself, so Decode and Decrypt run the same Encode on the decoded bytes.
 */
using System;
using System.Text;
using UnityEngine;

public class B64X
{
    /// <summary>
    /// Random for each process, so Decode only restores strings that Encode produced during the
    /// same run.
    /// </summary>
    public static byte[] Key = Guid.NewGuid().ToByteArray();

    public static string Encode(string value)
    {
        return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Key));
    }

    public static string Decode(string value)
    {
        return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Key));
    }
    public static string Encrypt(string value, string key)
    {
        return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
    }
    public static string Decrypt(string value, string key)
    {
        return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
    }

    private static byte[] Encode(byte[] bytes, byte[] key)
    {
        int j = 0;

        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] ^= key[j];

            if (++j == key.Length)
            {
                j = 0;
            }
        }

        return bytes;
    }
}
