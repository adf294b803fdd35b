/*
 * Encrypts strings with AES into Base64 and back. Both methods derive the key and IV from the
 * fixed passphrase and salt through Rfc2898DeriveBytes, so Decrypt recovers only text made by this
 * Encrypt. Decrypt turns any failure into an empty string, while Encrypt lets exceptions escape.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

public class StringEncryption
{
    private static string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
    private static byte[] Salt = System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

    public static string Encrypt(string clearText)
    {
        // UTF-16 bytes, so five characters become 10 bytes; AES pads these to one 16-byte block,
        // which Base64 encodes as 24 characters.
        byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
        using (Aes encryptor = Aes.Create())
        {
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Salt);

            // The key takes the first 32 derived bytes and the IV the next 16; Decrypt must take
            // them in this same order.
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(clearBytes, 0, clearBytes.Length);
                    // Closing flushes the final padded block into ms before ToArray reads it.
                    cs.Close();
                }
                clearText = Convert.ToBase64String(ms.ToArray());
            }
        }
        return clearText;
    }

    public static string Decrypt(string cipherText)
    {
        try
        {
            if (cipherText.Trim() == string.Empty)
                return string.Empty;
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes encryptor = Aes.Create())
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Salt);
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    // Decoded as UTF-16 to mirror the encoding used in Encrypt.
                    cipherText = System.Text.Encoding.Unicode.GetString(ms.ToArray());
                }
            }
            return cipherText;
        }
        catch (Exception e)
        {
            Debug.LogError("String Encrypt Error:" + e.ToString());
            return string.Empty;
        }
    }
}
