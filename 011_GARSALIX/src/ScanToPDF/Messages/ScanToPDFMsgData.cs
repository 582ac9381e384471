/*
 * Packs an activation record into a fixed 39-byte layout and reads it back. The layout holds a
 * type byte, two day-count dates, a 16-byte UTF-8 serial, a 64-bit MIDs value, up to three
 * language ids and a trailing check byte. Create decodes Base32 text and decrypts it with DES,
 * then hands the bytes to the byte-array constructor. That constructor checks length, type and
 * check byte before unpacking the fields. GetByteArray writes the same layout and appends the
 * check byte. Dates outside the encodable range fold to MinValue or MaxValue, so an unset creation
 * date and an open-ended expiry survive the round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vallator.Core;
using Vallator.Core.Security.Cryptography;

namespace ScanToPDF.Messages
{
    internal class ScanToPDFMsgData
    {
        public const int Base32MessageLength = 64;

        const int msgTypePos = 0;
        /// <summary>
        /// Offset of the check byte, the last of the 39, which covers bytes 0 to 37. Layout: 0
        /// type, 1-2 creation days, 3-18 serial, 19-26 MIDs, 27-28 expiry days, 29-34 three
        /// language ids, 35-37 left zero.
        /// </summary>
        const int luhnPos = 38;

        //byte array of data has a byte length of 39
        const int dataByteArrayLength = 39;

        internal ScanToPDFMsgType ActivationKeyType { get; private set; }


        private DateTime _CrDateTime = DateTime.MinValue;
        internal DateTime CrDateTime
        {
            get { return _CrDateTime; }
            // MaxValue folds to MinValue so both mean "no creation date"; GetUShortDate writes
            // MinValue as 0, and 0 decodes back to MinValue.
            private set { _CrDateTime = (value == DateTime.MaxValue ? DateTime.MinValue : value); }
        }

        private DateTime _ExpDateTime = DateTime.MaxValue;
        internal DateTime ExpDateTime
        {
            get { return _ExpDateTime; }
            // MinValue becomes MaxValue so an open expiry survives a round trip: MaxValue is too
            // many days to fit and is written as 0, 0 decodes to MinValue, and this setter turns
            // it back into MaxValue.
            private set { _ExpDateTime = (value == DateTime.MinValue ? DateTime.MaxValue : value); }
        }


        internal ulong MIDs { get; private set; }

        internal List<int> LIDs { get; private set; }

        private string _msg = string.Empty;
        internal string Message
        {
            get
            {
                // Types other than Type1 and Type2 yield an empty string.
                var result = string.Empty;
                if (ActivationKeyType == ScanToPDFMsgType.Type1)
                {
                    try
                    {
                        // Type1 shows the first 16 characters as four dash-separated groups, e.g.
                        // "ABCD1234EFGH5678" becomes "ABCD-1234-EFGH-5678"; a shorter value makes
                        // Substring throw, and the empty result is kept.
                        result = String.Format("{0}-{1}-{2}-{3}", _msg.Substring(0, 4), _msg.Substring(4, 4), _msg.Substring(8, 4), _msg.Substring(12, 4));
                    }
                    catch { }
                }
                else if (ActivationKeyType == ScanToPDFMsgType.Type2)
                {
                    // A serial decoded from fewer than 16 bytes keeps NUL characters from the
                    // zeroed buffer; they are removed here.
                    result = _msg.Replace("\0", string.Empty);
                }
                return result;
            }
            private set
            {
                // Dashes are stripped so a value given in the grouped Type1 form is stored as
                // plain characters.
                _msg = value.Replace("-","");
            }
        }

        private ScanToPDFMsgData()
        {
            SetDefaults();
        }

        /// <summary>
        /// to create the data to be used with ToByteArray and getting a ActivationKey
        /// </summary>
        public ScanToPDFMsgData(string serialNumber, List<int> langIds, DateTime crDateTime, DateTime expDateTime, ulong moduleIds)
        {
            Message = serialNumber;
            CrDateTime = crDateTime;
            ExpDateTime = expDateTime;
            MIDs = moduleIds;
            LIDs = langIds;
        }

        /// <summary>
        /// to create the data from a ActivationKey
        /// </summary>
        public ScanToPDFMsgData(byte[] byteArray)
            : this()
        {
            // A length other than 39, an unknown type byte or a check-byte mismatch leaves the
            // defaults from SetDefaults in place, but the type byte already read stays in
            // ActivationKeyType.
            if (byteArray.Length == dataByteArrayLength)
            {
                ActivationKeyType = (ScanToPDFMsgType)byteArray[msgTypePos];
                if (ActivationKeyType == ScanToPDFMsgType.Type1 || ActivationKeyType == ScanToPDFMsgType.Type2)
                {
                    var luhn = GetLuhnNumber(byteArray, 0, luhnPos);
                    if (byteArray[luhnPos] == luhn)
                    {
                        try
                        {
                            CrDateTime = GetEmbeddedDate(byteArray, 1);
                            // The serial takes a fixed 16 bytes; trailing zero bytes decode as NUL
                            // characters, which the Message getter strips for Type2.
                            _msg = GetEmbeddedString(byteArray, 3, 16);
                            MIDs = GetEmbeddedULong(byteArray, 19); 
                            ExpDateTime = GetEmbeddedDate(byteArray, 27);
                            // Zero marks an empty language slot, so only non-zero ids are added,
                            // giving LIDs zero to three entries.
                            var langId = GetEmbeddedUShort(byteArray, 29);
                            if (langId != 0)
                                LIDs.Add(langId);
                            langId = GetEmbeddedUShort(byteArray, 31);
                            if (langId != 0)
                                LIDs.Add(langId);
                            langId = GetEmbeddedUShort(byteArray, 33);
                            if (langId != 0)
                                LIDs.Add(langId);
                        }
                        catch
                        {
                            // A failure while unpacking resets every field, including the type,
                            // back to Type1.
                            SetDefaults();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Decodes the Base32 text, decrypts it with DES under a fixed key and builds the instance
        /// from the plaintext; returns null when decryption yields null. A non-null result may
        /// still hold only defaults if the bytes fail the constructor's checks.
        /// </summary>
        internal static ScanToPDFMsgData Create(string message)
        {
            // Decryption ...
            ScanToPDFMsgData msgData = null;
            var base32Message = Base32Converter.FromBase32String(message);
            var key = "PLACEHOLDER_KEY";
            using (var symmetricEncryption = new SymmetricEncryption(EncryptionType.DES, key, Base32MessageLength))
            {
                var data = symmetricEncryption.DecryptFromByteArray(base32Message);
                if (data != null)
                    msgData = new ScanToPDFMsgData(data);
            }
            return msgData;
        }

        private void SetDefaults()
        {
            ActivationKeyType = ScanToPDFMsgType.Type1;
            _msg = string.Empty;
            LIDs = new List<int>();
            CrDateTime = DateTime.MinValue;
            ExpDateTime = DateTime.MaxValue;
            MIDs = 0;
        }

        /// <summary>
        /// to be used to deliver this instance as a ActivationKey
        /// </summary>
        public byte[] GetByteArray(ScanToPDFMsgType activationKeyType)
        {
            var messageByteArray = new byte[dataByteArrayLength];
            var index = 0;
            // Each field is written at the offset the byte-array constructor reads it from, and
            // index advances by that field's size.
            messageByteArray[0] = (byte)activationKeyType;
            index++;
            BitConverter.GetBytes(GetUShortDate(CrDateTime)).CopyTo(messageByteArray, index);
            index = index + 2;
            // The serial is expected to encode to at most 16 UTF-8 bytes; fewer leave zero bytes,
            // and more would run into the MIDs field written next.
            Encoding.UTF8.GetBytes(_msg).CopyTo(messageByteArray, index);
            index = index + 16;
            BitConverter.GetBytes(MIDs).CopyTo(messageByteArray, index);
            index = index + 8;
            BitConverter.GetBytes(GetUShortDate(ExpDateTime)).CopyTo(messageByteArray, index);
            index = index + 2;
            // Only the first three language ids are written; a zero id or a missing entry leaves
            // its two bytes zero, which the reader treats as an empty slot.
            var LIDcount = LIDs.Count;
            if (LIDcount > 0)
            {
                var LID = (ushort)LIDs[0];
                if (LID != 0)
                    BitConverter.GetBytes(LID).CopyTo(messageByteArray, index);
                index = index + 2;
            }
            if (LIDcount > 1)
            {
                var LID = (ushort)LIDs[1];
                if (LID != 0)
                    BitConverter.GetBytes(LID).CopyTo(messageByteArray, index);
                index = index + 2;
            }
            if (LIDcount > 2)
            {
                var LID = (ushort)LIDs[2];
                if (LID != 0)
                    BitConverter.GetBytes(LID).CopyTo(messageByteArray, index);
                index = index + 2;
            }
            // The check byte is computed only after every field is in place, over bytes 0 to 37,
            // matching what the reader verifies.
            var luhn = GetLuhnNumber(messageByteArray, 0, luhnPos);
            messageByteArray[luhnPos] = luhn;
            return messageByteArray;
        }

        private UInt16 GetEmbeddedUShort(byte[] data, int index)
        {
            return BitConverter.ToUInt16(data, index);
        }

        private UInt32 GetEmbeddedUInt(byte[] data, int index)
        {
            return BitConverter.ToUInt32(data, index);
        }

        private UInt64 GetEmbeddedULong(byte[] data, int index)
        {
            return BitConverter.ToUInt64(data, index);
        }

        private string GetEmbeddedString(byte[] data, int index, int length)
        {
            var result = string.Empty;
            try
            {
                result = Encoding.UTF8.GetString(data, index, length);
            }
            catch { }
            return result;
        }

        private DateTime BaseDate { get { return new DateTime(2011, 1, 1); } }

        /// <summary>
        /// Encodes a date as whole days after BaseDate. MinValue, dates on or before the base, and
        /// spans of 65535 days or more all become 0; a date 10 days after the base becomes 10.
        /// </summary>
        private UInt16 GetUShortDate(DateTime dt)
        {
            var span = 0;
            if (dt != DateTime.MinValue)
                span = dt.Subtract(BaseDate).Days;
            if (span > 0 && span < 65535)
                return (ushort)span;
            return 0;
        }
        private DateTime GetEmbeddedDate(byte[] data, int index)
        {
            // 0 decodes to MinValue; any other value is that many days after BaseDate.
            var span = BitConverter.ToUInt16(data, index);
            if (span <= 0)
                return DateTime.MinValue;
            return BaseDate.AddDays(span);
        }

        /// <summary>
        /// Luhn-style check over whole bytes, walking from toPos-1 down to fromPos and doubling
        /// every other byte, starting with the last. A doubled value of 10 or more is replaced by
        /// its tens plus its units: 7 gives 14, then 5; 200 gives 400, then 40. The result is the
        /// distance from the sum to the next higher multiple of ten: a sum of 37 gives 3, and a sum
        /// of 40 gives 10.
        /// </summary>
        private byte GetLuhnNumber(byte[] byteArray, int fromPos, int toPos)
        {
            var sum = 0;
            var isTwo = true;
            for (var i = toPos - 1; i >= fromPos; i--)
            {
                if (isTwo)
                {
                    var n = byteArray[i] * 2;
                    if (n>=10)
                        n = n/10 + (n%10);
                    sum += n;
                }
                else
                    sum += byteArray[i];
                isTwo = !isTwo;
            }
            sum = ((sum/10) + 1)*10 - sum;
            return (byte)sum;
        }
    }
}
