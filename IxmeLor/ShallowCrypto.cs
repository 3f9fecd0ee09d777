/*
 * A chained XOR transform that uses a byte key, with Base64 and UTF-16 string helpers. Encrypt and
 * Decrypt are exact inverses because every XOR operand depends only on the position, the key bytes
 * and the previous plaintext byte. The packed form adds a header with the key length and the key.
 * The header is transformed with the fixed PackKeys, so DecryptPacked needs no outside key.
 * Instance methods use the instance's Keys and KeyLength; the static overloads take them as
 * arguments.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace IxmeLor
{
  // This class ia a symetric encryptor/decryptor.

  public class ShallowCrypto
  {
    public byte[] Keys;
    public int KeyLength = 8;
    /// <summary>
    /// Builds a random 8-byte key.
    /// </summary>
    public ShallowCrypto()
    {
      Keys = new byte[KeyLength];

      for (int n = 0; n < KeyLength; n++)
      {
        RandomNumberGenerator.Fill(Keys);
      }
    }

    public ShallowCrypto(int keyLength)
    {
      KeyLength = keyLength;
      Keys = new byte[KeyLength];

      for (int n=0; n< KeyLength; n++)
      {
        RandomNumberGenerator.Fill(Keys);
      }
    }

    /// <summary>
    /// Keeps a reference to the caller's array, not a copy, and takes KeyLength from its size.
    /// </summary>
    public ShallowCrypto(byte[] keys)
    {
      Keys = keys;
      KeyLength = Keys.Length;
    }

    public string DecryptFromBase64AndToString(string S) { return Encoding.Unicode.GetString(DecryptFromBase64(S)); }
    public static string DecryptPackedFromBase64AndToString(string S) { return Encoding.Unicode.GetString(DecryptPackedFromBase64(S)); }
    public byte[] DecryptFromBase64(string S) { return Decrypt(Convert.FromBase64String(S)); }
    public static byte[] DecryptPackedFromBase64(string S) { return DecryptPacked(Convert.FromBase64String(S)); }
    public string EncryptToBase64(string S, bool Pack = false) { return Convert.ToBase64String(Encrypt(S, Pack)); }
    public byte[] Encrypt(string S, bool Pack = false) { return Encrypt(Encoding.Unicode.GetBytes(S), Pack); }
    public byte[] Encrypt(byte[] B, bool Pack = false) { return Encrypt(B, Keys, KeyLength, Pack); }
    public byte[] Decrypt(byte[] B) { return Decrypt(B, Keys, KeyLength); }

    public static byte[] Encrypt(byte[] B, byte[] Keys, bool Pack = false) { return Encrypt(B, Keys, Keys.Length, Pack); }
    public static byte[] Decrypt(byte[] B, byte[] Keys) { return Decrypt(B, Keys, Keys.Length); }

    /// <summary>
    /// Packed output layout is two header bytes, then KeyLength key bytes, then the payload. For
    /// example, a 10-byte input with KeyLength 32 packs to 10 + 32 + 2 = 44 bytes, and the payload
    /// starts at offset 34.
    /// </summary>
    public static byte[] Encrypt(byte[] B, byte[] Keys, int KeyLength, bool Pack = false)
    {
      byte PrevB = Keys[0];

      byte[] Bo;

      if (Pack) { Bo = new byte[B.Length + KeyLength + 2]; } else { Bo = new byte[B.Length]; }

      int HOffset = (Pack ? (KeyLength + 2) : 0);

      if (Pack)
      {
        // Stores KeyLength XOR 2268 in little-endian order. For KeyLength 32 that is 2300, giving
        // Bo[0] = 252 and Bo[1] = 8. DecryptPacked reverses this to get 32.
        int ICnt = KeyLength ^ 2268;
        Bo[0] = (byte)(ICnt % 256);
        Bo[1] = (byte)(ICnt / 256);

        // The key is transformed with PackKeys and a fixed length of 8 before it is written to the
        // header.
        byte[] PKeys = Encrypt(Keys, PackKeys , 8);
        for (int ki = 0; ki < KeyLength; ki++)
        {          
          Bo[ki + 2] = PKeys[ki];
        }
      }

      for (int i = 0; i < B.Length; i++)
      {
        byte Bi = B[i];
        byte OrigBi = Bi;

        // Each byte is XORed with the previous plaintext byte (Keys[0] for the first byte) and the
        // low byte of its index. Then, for every key position j, it is XORed with Keys[j], with
        // (i*j + PrevB) mod 256, and with Keys[(i+j) mod KeyLength].
        Bi = (byte)(Bi ^ PrevB);
        Bi = (byte)(Bi ^ (byte)(i % 256));

        for (int j = 0; j < KeyLength; j++)
        {
          Bi = (byte)(Bi ^ Keys[j]);
          Bi = (byte)(Bi ^ (byte)((i * j + PrevB) % 256));
          Bi = (byte)(Bi ^ (byte)(Keys[(i + j) % KeyLength] % 256));
        }

        // Chains on the original plaintext byte, not the output. Decrypt does the same by chaining
        // on the byte it has just recovered.
        PrevB = OrigBi;

        Bo[i + HOffset] = Bi;
      }
      return Bo;
    }

    static readonly byte[] PackKeys = Encoding.ASCII.GetBytes("PACK_KEY");

    /// <summary>
    /// Reads the header, turns the key bytes back into the key with PackKeys, then decrypts the
    /// rest with that key. The key length comes from the header, not from the caller.
    /// </summary>
    public static byte[] DecryptPacked(byte[] B)
    {
      int IC0 = B[0];
      int IC0b = B[1];

      int IC = IC0b * 256 + IC0;

      int ICD = IC ^ 2268;

      byte[] tmpKP = new byte[ICD];
      Array.Copy(B, 2, tmpKP, 0, ICD);

      byte[] Keys = Decrypt(tmpKP, PackKeys, 8);

      int Offset = 2 + ICD;

      byte[] tmpD = new byte[B.Length - Offset];
      Array.Copy(B, Offset, tmpD, 0, tmpD.Length);

      return Decrypt(tmpD, Keys, ICD);
    }

    /// <summary>
    /// Repeats Encrypt's XOR steps in the same order. XOR undoes itself, so the same operands bring
    /// back each plaintext byte. That byte then becomes PrevB for the next position.
    /// </summary>
    public static byte[] Decrypt(byte[] B, byte[] Keys, int KeyLength)
    {
      byte PrevB = Keys[0];

      byte[] Bo = new byte[B.Length];

      for (int i = 0; i < B.Length; i++)
      {
        byte Bi = B[i];

        Bi = (byte)(Bi ^ PrevB);
        Bi = (byte)(Bi ^ (byte)(i % 256));

        for (int j = 0; j < KeyLength; j++)
        {
          Bi = (byte)(Bi ^ Keys[j]);
          Bi = (byte)(Bi ^ (byte)((i * j + PrevB) % 256));
          Bi = (byte)(Bi ^ (byte)(Keys[(i + j) % KeyLength] % 256));
        }

        PrevB = Bi;
        Bo[i] = Bi;
      }

      return Bo;
    }
  }
}
