using System;
using System.Text;
using System.Collections.Generic;

using Vallator.Core;

namespace ScanToPDF.Messages {
  internal enum ScanToPDFMsgType : byte { Type1 = 0, Type2 = 1 }

  /// <summary>
  /// General message data
  /// </summary>
  internal class ScanToPDFMsgData
  {
    /// <summary>
    /// This allows for an arbitry length of the message. The original use in OiC used the firstNumbers. These turned out 
    /// to be too long to be communicated by phone, so are no longer used. But may be used incase an extended serial
    /// number is required in future, eg reusing expired serial numbers, where the creation date is the deciding factor.
    /// </summary>
    public const int Base32MessageLength = 64;
    private const int msgTypePos = 0;
    private const int luhnPos = 38;
    private const int dataByteArrayLength = 39;

    /// <summary>
    /// Generates a ScanToPDF activation key.
    /// </summary>
    internal static string GetK(string serialNumber, List<int> langIds, DateTime crDt, DateTime expDt, ScanToPDFModule.ScanToPDFModuleID id) {
      // get the message
      ScanToPDFMsgData message = new ScanToPDFMsgData(serialNumber,langIds, crDt, expDt, (ulong)id);
      byte[] realMessage = message.GetByteArray(ScanToPDFMsgType.Type1);
      // encrypt
      SymmetricEncryption encrypt = new SymmetricEncryption(EncryptionType.Default, "ENCRYPTION_KEY_PLACEHOLDER", ScanToPDFMsgData.Base32MessageLength);
      byte[] encrypted = encrypt.EncryptToByteArray(realMessage);
      // convert to base32 string
      string sKey = encrypted.ToBase32String();
      return sKey;
    }

    /// <summary>
    /// Message validity date
    /// </summary>
    internal DateTime CrDateTime { get; private set; }
    /// <summary>
    /// Message expiry date
    /// </summary>
    internal DateTime ExpDateTime { get; private set; }
    /// <summary>
    /// Licenced ScanToPDF modules
    /// </summary>
    internal ulong MIDs { get; private set; }
    /// <summary>
    /// Licenced ScanToPDF languages
    /// </summary>
    internal List<int> LIDs { get; private set; }

    /// <summary>
    /// Message for the activation key, ie the serial number.
    /// </summary>
    internal string Message {
      private set {
        _msg = value.Replace("-", "");
      }
      get {
        string displayMessage = string.Empty;
        try{
          displayMessage = string.Format("{0}-{1}-{2}-{3}", _msg.Substring(0, 4), _msg.Substring(4, 4), _msg.Substring(8, 4), _msg.Substring(12, 4));
        }
        catch{
        }
        return displayMessage;
      }
    }

    /// <summary>
    /// If the serial number is stored internally with dashes, this will lead to a problem because of the limit of 16 characters.
    /// So store it internally without the dashes.
    /// </summary>
    private string _msg = string.Empty;

    /// <summary>
    /// Default constructor
    /// </summary>
    private ScanToPDFMsgData() {
      SetDefaults();
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="serialNumber">Serial number.</param>
    /// <param name="langIds">Licenced languages.</param>
    /// <param name="crDateTime">Creation date.</param>
    /// <param name="expDateTime">Expiry date.</param>
    /// <param name="moduleIds">Licenced modules.</param>
    public ScanToPDFMsgData(string serialNumber, List<int> langIds, DateTime crDateTime, DateTime expDateTime, ulong moduleIds) {
      Message = serialNumber;
      this.CrDateTime = crDateTime;
      this.ExpDateTime = expDateTime;
      this.MIDs = moduleIds;
      this.LIDs = langIds;
      if(LIDs == null) {
        LIDs = new List<int>();
      }
    }

    /// <summary>
    /// Constructor from byte array.
    /// </summary>
    /// <param name="byteArray">Byte array containing data.</param>
    public ScanToPDFMsgData(byte[] byteArray) : this() {
      if(byteArray.Length == dataByteArrayLength) {
        ScanToPDFMsgType activationKeyType = (ScanToPDFMsgType)byteArray[msgTypePos];
        if(activationKeyType == ScanToPDFMsgType.Type1) {
          byte number = GetLuhnNumber(byteArray, 0, luhnPos);
          if(byteArray[luhnPos] == number) {
            try {
              CrDateTime = GetEmbeddedDate(byteArray, 1);
              _msg = GetEmbeddedString(byteArray, 3, 16);
              MIDs = GetEmbeddedULong(byteArray, 19);
              ExpDateTime = GetEmbeddedDate(byteArray, 27);
              ushort lid;
              lid = GetEmbeddedUShort(byteArray, 29);
              if(lid != 0) {
                LIDs.Add((int)lid);
              }
              lid = GetEmbeddedUShort(byteArray, 31);
              if(lid != 0) {
                LIDs.Add((int)lid);
              }
              lid = GetEmbeddedUShort(byteArray, 33);
              if(lid != 0) {
                LIDs.Add((int)lid);
              }
            }
            catch {
              SetDefaults();
            }
          }
        }
      }
    }

    /// <summary>
    /// Create message from string.
    /// </summary>
    /// <param name="message">Base32 style string.</param>
    /// <returns>A ScanToPDFMsgData object.</returns>
    internal static ScanToPDFMsgData Create(string message) {
      ScanToPDFMsgData msg = null;
      byte[] encrypted = message.FromBase32String();
      SymmetricEncryption encrypt = new SymmetricEncryption(EncryptionType.Default, "ENCRYPTION_KEY_PLACEHOLDER", ScanToPDFMsgData.Base32MessageLength);
      byte[] realMessage = encrypt.DecryptFromByteArray(encrypted);
      if (realMessage != null) {
        msg = new ScanToPDFMsgData(realMessage);
      }
      return msg;
    }

    /// <summary>
    /// Set default values.
    /// </summary>
    private void SetDefaults() {
      _msg = string.Empty;
      LIDs = new List<int>();
      CrDateTime = DateTime.MinValue;
      ExpDateTime = DateTime.MinValue;
      MIDs = 0;
    }

    /// <summary>
    /// Returns the byte array, standard Type.
    /// </summary>
    public byte[] GetByteArray(ScanToPDFMsgType activationKeyType) {
      byte[] value = null;

      switch(activationKeyType) {
        case ScanToPDFMsgType.Type1:
          value = new byte[dataByteArrayLength];
          int index = 0;

          // msg type
          value[msgTypePos] = (byte)activationKeyType;
          index++;

          ushort crDate = GetUShortDate(CrDateTime);
          byte[] crDateArray = System.BitConverter.GetBytes(crDate);
          crDateArray.CopyTo(value, index);
          index += 2;

          // serial number
          byte[] serial = Encoding.UTF8.GetBytes(_msg);
          serial.CopyTo(value, index);
          index += 16;

          // IDs
          ulong ids = MIDs;
          byte[] idBytes = System.BitConverter.GetBytes(ids);
          idBytes.CopyTo(value, index);
          index += 8;

          // expiry date
          ushort expDate = GetUShortDate(ExpDateTime);
          byte[] expDateArray = System.BitConverter.GetBytes(expDate);
          expDateArray.CopyTo(value, index);
          index += 2;

          int lidCount = LIDs.Count;
          ushort firstLID;
          byte[] firstlidBytes;
          if(lidCount > 0) {
            firstLID = (ushort)LIDs[0];
            if(firstLID != 0) {
              firstlidBytes = System.BitConverter.GetBytes(firstLID);
              firstlidBytes.CopyTo(value, index);
            }
            index += 2;
          }

          ushort secondLID;
          byte[] secondlidBytes;
          if(lidCount > 1) {
            secondLID = (ushort)LIDs[1];
            if(secondLID != 0) {
              secondlidBytes = System.BitConverter.GetBytes(secondLID);
              secondlidBytes.CopyTo(value, index);
            }
            index += 2;
          }

          ushort thirdLID;
          byte[] thirdlidBytes;
          if(lidCount > 2) {
            thirdLID = (ushort)LIDs[2];
            if(thirdLID != 0) {
              thirdlidBytes = System.BitConverter.GetBytes(thirdLID);
              thirdlidBytes.CopyTo(value, index);
            }
            index += 2;
          }

          // calculate digit
          byte luhnNum = GetLuhnNumber(value, 0, luhnPos);
          value[luhnPos] = luhnNum;
          break;
      }

      return value;
    }

    #region private methods
    /// <summary>
    /// Gets a short from 2 bytes.
    /// </summary>
    /// <returns>An unsigned short.</returns>
    private ushort GetEmbeddedUShort(byte[] data, int index) {
      ushort value = System.BitConverter.ToUInt16(data, index);
      return value;
    }

    /// <summary>
    /// Gets an int from 4 bytes.
    /// </summary>
    /// <returns>An unsigned int.</returns>
    private uint GetEmbeddedUInt(byte[] data, int index) {
      uint value = System.BitConverter.ToUInt32(data, index);
      return value;
    }

    /// <summary>
    /// Gets a long from 8 bytes.
    /// </summary>
    /// <returns>An unsigned long.</returns>
    private ulong GetEmbeddedULong(byte[] data, int index) {
      ulong value = System.BitConverter.ToUInt64(data, index);
      return value;
    }

    /// <summary>
    /// Gets a string from a byte array.
    /// </summary>
    /// <param name="data">Byte array.</param>
    /// <param name="index">Where to start.</param>
    /// <param name="length">Length to read.</param>
    /// <returns>A string.</returns>
    private string GetEmbeddedString(byte[] data, int index, int length) {
      string value = string.Empty;
      try {
        value = Encoding.UTF8.GetString(data, index, length);
      }
      catch {
      }
      return value;
    }

    private DateTime BaseDate {
      get {
        return new DateTime(2011, 1, 1);
      }
    }

    /// <summary>
    /// Gets date the representation in bytes
    /// </summary>
    private ushort GetUShortDate(DateTime dt) {
      int val = 0;
      if(dt != DateTime.MinValue) {
        TimeSpan ts = dt.Subtract(this.BaseDate);
        val = ts.Days;
      }
      if(val > 0 && val < 65535) {
        return (ushort)val;
      }
      return 0;
    }

    /// <summary>
    /// Gets a date from 2 bytes.
    /// </summary>
    /// <param name="data">Byte array.</param>
    /// <param name="index">Where to start.</param>
    /// <returns>A date.</returns>
    private DateTime GetEmbeddedDate(byte[] data, int index) {
      ushort value = System.BitConverter.ToUInt16(data, index);
      DateTime dt = value > 0 ? this.BaseDate.AddDays(value) : DateTime.MinValue;
      return dt;
    }

    #region Luhn
    /// <summary>
    /// Gets the Luhn number.
    /// </summary>
    /// <returns>The Luhn digit.</returns>
    private byte GetLuhnNumber(byte[] byteArray, int fromPos, int toPos) {
      int sum = 0;
      bool isOdd = true;
      for(int pos = toPos-1; pos >= fromPos; pos--) {
        if(isOdd) {
          int val = byteArray[pos]*2;
          if(val >= 10) {
            val = val/10 + val%10; // add the digits
          }
          sum += val;
        }
        else {
          sum += byteArray[pos];
        }
        isOdd = !isOdd;  // alternates odd and even
      }
      // round to next 10
      sum = ((sum/10)+1)*10 - sum;
      return (byte)sum;
    }
    #endregion
    #endregion
  }
}
