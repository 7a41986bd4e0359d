/*
 * Unpacks a Base64 license key into a rotation byte, a payload and a 16-byte MD5 digest, then
 * verifies the payload and splits it into text fields. SetLicense accepts one key per process and
 * checks the product, version, name and serial fields in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.IO;

namespace Torrerix.Core.Klooch {
  public static class Klooch {
    static bool mKTried;

    private static byte[] Hash(byte[] aInput) {
      using (var _md5 = MD5.Create()) {
        return _md5.ComputeHash(aInput);
      }
    }
    internal static string[] Decrypt(string aString) {
      List<string> q = new List<string>();
      var ReadBytes = Convert.FromBase64String(aString);

      // Each full four-byte group keeps only its last three bytes, and a trailing partial group is
      // copied whole, so 10 bytes become 2*3+2 = 8.
      var temp = new byte[(ReadBytes.Length / 4) * 3 + (ReadBytes.Length % 4)];
      for (int index = 0; index < (ReadBytes.Length / 4); index++) {
        temp[(index * 3) + 0] = ReadBytes[(index * 4) + 1];
        temp[(index * 3) + 1] = ReadBytes[(index * 4) + 2];
        temp[(index * 3) + 2] = ReadBytes[(index * 4) + 3];
      }

      if ((ReadBytes.Length % 4) != 0) {
        for (int index = 0; index < (ReadBytes.Length % 4); index++) {
          temp[((ReadBytes.Length / 4) * 3) + index] = ReadBytes[((ReadBytes.Length / 4) * 4) + index];
        }
      }

      using (MemoryStream mstream = new MemoryStream(temp)) {

        // The first byte is the rotation count, the last 16 bytes are the digest, and everything
        // in between is payload.
        var Bits = (byte)mstream.ReadByte();
        var DataLength = mstream.Length - 1 - 16;

        ReadBytes = new byte[DataLength];
        for (int index = 0; index < DataLength; index++) {
          ReadBytes[index] = (byte)mstream.ReadByte();
        }

        var Hashcode = new byte[16];
        for (int index = 0; index < 16; index++) {
          Hashcode[index] = (byte)mstream.ReadByte();
        }

        for (int index = 0; index < ReadBytes.Length; index++) {
          // Rotates each byte left by Bits, so 0x81 with Bits 1 becomes 0x03. The cast keeps the
          // low eight bits of the int result.
          ReadBytes[index] = (byte)(((ReadBytes[index] << Bits) | (ReadBytes[index] >> (8 - Bits))));
        }

        // Returning null signals a digest mismatch, which SetLicense reports as an invalid key.
        if (!ByteArraysEqual(Hash(ReadBytes), Hashcode))
          return null;
      }

      using (MemoryStream mstream = new MemoryStream(ReadBytes)) {
        // Each field is one length byte followed by that many UTF-8 bytes, which caps a field at
        // 255 bytes.
        while (mstream.Position < mstream.Length - 1) {
          var sz = (byte)mstream.ReadByte();
          var data = new byte[sz];
          mstream.Read(data, 0, sz);
          q.Add(Encoding.UTF8.GetString(data));
        }
      }

      return q.ToArray();
    }

    public static List<string> SetLicense(string aName, int aSerialNumber, string aLicenseKey, string aProduct, int aKeyVersion) {
      // Every call after the first waits one minute and returns null without reading the key.
      if (mKTried) {
        Thread.Sleep(60000);
        return null;
      }
      mKTried = true;
      var s = Decrypt(aLicenseKey);
      if (s==null || s.Length != 6)
        throw new Exception("Invalid license key.");
      if (!string.Equals(s[0], aProduct))
        throw new Exception("Not a "+aProduct+" license key.");
      var ver = int.Parse(s[1]);
      if (ver != aKeyVersion)
        throw new Exception("Invalid license key version. Requires version " + aKeyVersion + " but found "+ver);
      if (!string.Equals(s[2], aName))
        throw new Exception("Invalid license key - Name mismatch.");
      if (!string.Equals(s[3], aSerialNumber.ToString()))
        throw new Exception("Invalid license key - Serial mismatch.");
      List<string> q = new List<string>();
      // Exactly six fields are required, so the returned list always holds the two after the
      // serial.
      for (int i = 4; i <= s.Length - 1; i++) q.Add(s[i]);
      return q;
    }

    private static bool ByteArraysEqual(byte[] a, byte[] b) {
      if (a.Length != b.Length)
        return false;
      for (int index = 0; index < a.Length; index++) {
        if (a[index] != b[index])
          return false;
      }
      return true;
    }
  }
}
