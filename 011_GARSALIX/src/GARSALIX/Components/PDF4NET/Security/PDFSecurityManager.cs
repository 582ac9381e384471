/*
 * Implements the standard PDF security handler for both saving and loading encrypted files. When
 * saving, InitializeEncryption must run before CreateEncryptionDictionary, because the dictionary
 * writes the /O, /U and AES-256 values that it fills, and Encrypt then derives each object's key
 * from encryptionKey. When loading, the caller sets the passwords, DocumentID and the imported
 * revision and permissions, then calls CheckUserPassword or CheckOwnerPassword, and for revisions
 * 5 and 6 also ComputeFileKey(bool, ...), before Decrypt can work. Revision, IsAes, KeyLength and
 * Permissions are computed again on every read, so changing the settings between these calls
 * changes every later key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Security
{
    /// <summary>
    /// The standard security handler: passwords, permissions and the encryption of strings and
    /// streams. RC4 40-bit is revision 2, RC4 128-bit revision 3, AES 128-bit revision 4, AES
    /// 256-bit revision 5 and AesEnhanced revision 6. A document without passwords is still
    /// encrypted, with an empty user password, so that the permissions apply.
    /// </summary>
    public class PDFSecurityManager
    {
        /// <summary>
        /// The 32 bytes that PadPassword appends after a shorter password; ComputeUserKey also
        /// feeds them straight into /U. Changing any byte changes every key and /O and /U value for
        /// revisions 2 to 4.
        /// </summary>
        private static readonly byte[] PasswordPadding = new byte[] {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };

        /// <summary>
        /// With these defaults a new manager reports Revision 3: RC4 with a 16-byte key.
        /// </summary>
        private EncryptionAlgorithm encryptionAlgorithm = EncryptionAlgorithm.RC4;
        private EncryptionKeySize keySize = EncryptionKeySize.Use128BitKey;
        /// <summary>
        /// Raw password bytes, used as they are for revisions 2 to 4; for revisions 5 and 6
        /// Utf8Password uses them only when the matching Unicode string is null or empty.
        /// </summary>
        private byte[] userPassword;
        private byte[] ownerPassword;
        /// <summary>
        /// Read only by CheckUserPassword, CheckOwnerPassword and ComputeFileKey(bool, ...) for
        /// revisions 5 and 6; InitializeEncryption uses the byte passwords even there.
        /// </summary>
        private string unicodeUserPassword;
        private string unicodeOwnerPassword;
        private bool allowPrint = true;
        private bool fullQualityPrint = true;
        private bool allowModifyDocument = true;
        private bool allowExtractContent = true;
        private bool allowInteractiveEdit = true;
        private bool allowFormsFill = true;
        private bool allowAccessibilityExtractContent = true;
        private bool allowAssembleDocument = true;
        private bool encryptMetadata = true;
        /// <summary>
        /// When set, Revision and Permissions return sourceRevision and importedPermissions as they
        /// are, instead of deriving them from the algorithm, the key size and the Allow flags.
        /// </summary>
        private bool isImported;
        private int sourceRevision;
        private long importedPermissions;
        /// <summary>
        /// Hashed into the file key and into /U for revisions 2 to 4; null is treated as an empty
        /// array.
        /// </summary>
        private byte[] documentID;

        // The file encryption key and the /O, /U (and for AES-256 /OE, /UE, /Perms) values.
        private byte[] encryptionKey;
        /// <summary>
        /// Filled by InitializeEncryption when saving, or overwritten with the file's /O and /U by
        /// CheckUserPassword and CheckOwnerPassword, even when the check fails.
        /// </summary>
        private byte[] ownerKey;
        private byte[] userKey;
        /// <summary>
        /// Filled only by the revision 5 and 6 branch of InitializeEncryption, and written by
        /// CreateEncryptionDictionary only for those revisions.
        /// </summary>
        private byte[] ownerEncryptionKey;
        private byte[] userEncryptionKey;
        private byte[] permsValue;

        // RC4 state used by InitCipher/EncryptData.
        private byte[] rc4State;
        /// <summary>
        /// The two running keystream indexes. They persist across EncryptData calls, so consecutive
        /// calls continue one RC4 stream until InitCipher resets them.
        /// </summary>
        private int rc4X;
        private int rc4Y;

        /// <summary>Initializes a new security manager with all permissions allowed.</summary>
        public PDFSecurityManager()
        {
        }

        /// <summary>Gets or sets the encryption algorithm.</summary>
        public EncryptionAlgorithm EncryptionAlgorithm
        {
            get { return encryptionAlgorithm; }
            set { encryptionAlgorithm = value; }
        }

        /// <summary>Gets or sets the length of the encryption key.</summary>
        public EncryptionKeySize KeySize
        {
            get { return keySize; }
            set { keySize = value; }
        }

        /// <summary>Gets or sets the user password (needed to open the document).</summary>
        public byte[] UserPassword
        {
            get { return userPassword; }
            set { userPassword = value; }
        }

        /// <summary>Gets or sets the owner password (gives full access).</summary>
        public byte[] OwnerPassword
        {
            get { return ownerPassword; }
            set { ownerPassword = value; }
        }

        internal string UnicodeUserPassword
        {
            get { return unicodeUserPassword; }
            set { unicodeUserPassword = value; }
        }

        internal string UnicodeOwnerPassword
        {
            get { return unicodeOwnerPassword; }
            set { unicodeOwnerPassword = value; }
        }

        /// <summary>Gets or sets whether the document may be printed.</summary>
        public bool AllowPrint
        {
            get { return allowPrint; }
            set { allowPrint = value; }
        }

        /// <summary>Gets or sets whether the document may be printed in full quality.</summary>
        public bool FullQualityPrint
        {
            get { return fullQualityPrint; }
            set { fullQualityPrint = value; }
        }

        /// <summary>Gets or sets whether the document may be modified.</summary>
        public bool AllowModifyDocument
        {
            get { return allowModifyDocument; }
            set { allowModifyDocument = value; }
        }

        /// <summary>Gets or sets whether text and graphics may be extracted.</summary>
        public bool AllowExtractContent
        {
            get { return allowExtractContent; }
            set { allowExtractContent = value; }
        }

        /// <summary>Gets or sets whether annotations and form fields may be added or changed.</summary>
        public bool AllowInteractiveEdit
        {
            get { return allowInteractiveEdit; }
            set { allowInteractiveEdit = value; }
        }

        /// <summary>Gets or sets whether form fields may be filled in.</summary>
        public bool AllowFormsFill
        {
            get { return allowFormsFill; }
            set { allowFormsFill = value; }
        }

        /// <summary>Gets or sets whether content may be extracted for accessibility.</summary>
        public bool AllowAccessibilityExtractContent
        {
            get { return allowAccessibilityExtractContent; }
            set { allowAccessibilityExtractContent = value; }
        }

        /// <summary>Gets or sets whether pages may be inserted, rotated or deleted.</summary>
        public bool AllowAssembleDocument
        {
            get { return allowAssembleDocument; }
            set { allowAssembleDocument = value; }
        }

        /// <summary>Gets or sets whether the metadata stream is encrypted (AES only).</summary>
        public bool EncryptMetadata
        {
            get { return encryptMetadata; }
            set { encryptMetadata = value; }
        }

        /// <summary>True when this manager was read from a loaded file.</summary>
        internal bool IsImported
        {
            get { return isImported; }
            set { isImported = value; }
        }

        internal int SourceRevision
        {
            get { return sourceRevision; }
            set { sourceRevision = value; }
        }

        internal long ImportedPermissions
        {
            get { return importedPermissions; }
            set { importedPermissions = value; }
        }

        /// <summary>The first element of the file identifier (/ID).</summary>
        internal byte[] DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        /// <summary>
        /// The revision of the security handler: the file's own when imported, otherwise the one
        /// that the algorithm and key size call for.
        /// </summary>
        internal int Revision
        {
            get
            {
                // The imported revision takes precedence, so a loaded file keeps its own scheme
                // even when EncryptionAlgorithm and KeySize are still at their defaults.
                if (isImported)
                    return sourceRevision;
                if (encryptionAlgorithm == EncryptionAlgorithm.AesEnhanced)
                    return 6;
                if (encryptionAlgorithm == EncryptionAlgorithm.Aes)
                    return keySize == EncryptionKeySize.Use256BitKey ? 5 : 4;
                // Every RC4 key size other than 40 bits maps to revision 3, Use256BitKey included.
                return keySize == EncryptionKeySize.Use40BitKey ? 2 : 3;
            }
        }

        private bool IsAes
        {
            get
            {
                int revision = Revision;
                // Revision 4 counts as AES only when EncryptionAlgorithm is not RC4, so for an
                // imported revision 4 file the caller's algorithm setting chooses between AES and
                // RC4 for every object.
                if (revision >= 5)
                    return true;
                return revision == 4 && encryptionAlgorithm != EncryptionAlgorithm.RC4;
            }
        }

        /// <summary>Key length in bytes for revisions 2 to 4.</summary>
        private int KeyLength
        {
            get
            {
                int revision = Revision;
                if (revision == 2)
                    return 5;
                if (revision == 4)
                    return 16;
                // For revision 3 the byte length comes from KeySize and is clamped to 5..16: 40
                // bits gives 5, 128 gives 16, and 256 gives 32, which is out of range and becomes
                // 16.
                int length = (int)keySize / 8;
                return (length < 5 || length > 16) ? 16 : length;
            }
        }

        /// <summary>
        /// The /P value: bit 3 print, 4 modify, 5 extract, 6 annotations, 9 fill forms,
        /// 10 accessibility, 11 assemble, 12 full-quality print; bits 7-8 and 13-32 are set.
        /// </summary>
        internal int Permissions
        {
            get
            {
                if (isImported)
                    return (int)importedPermissions;
                // The base value sets bits 7, 8 and 13 to 32 and clears the rest; each allowed
                // permission then ORs in its bit. With every flag true the result is 0xFFFFFFFC,
                // which is -4 as an int; with only AllowPrint false it is 0xFFFFFFF8, which is -8.
                uint p = 0xFFFFF0C0;
                if (allowPrint) p |= 0x0004;
                if (allowModifyDocument) p |= 0x0008;
                if (allowExtractContent) p |= 0x0010;
                if (allowInteractiveEdit) p |= 0x0020;
                if (allowFormsFill) p |= 0x0100;
                if (allowAccessibilityExtractContent) p |= 0x0200;
                if (allowAssembleDocument) p |= 0x0400;
                if (fullQualityPrint) p |= 0x0800;
                // unchecked keeps the bit pattern when the uint is cast to int; a checked context
                // would throw for any value with the top bit set, which is every value here.
                return unchecked((int)p);
            }
        }

        #region Writing
        /// <summary>
        /// Computes the file key and the /O, /U (/OE, /UE, /Perms) values for saving. A given key
        /// is used as the file key; null computes it from the passwords and the document ID.
        /// </summary>
        internal void InitializeEncryption(byte[] fileKey)
        {
            int revision = Revision;
            if (revision >= 5)
            {
                // Revisions 5 and 6: passwords are cut to 127 bytes, and an empty owner password
                // falls back to the user password, so the owner entry then accepts the same
                // password.
                byte[] user = Utf8Password(userPassword, null);
                byte[] owner = Utf8Password(ownerPassword, null);
                if (owner.Length == 0)
                    owner = user;
                // A given file key is reused as it is, and must be 32 bytes for the AES-256
                // ciphers below; otherwise 32 random bytes are drawn.
                encryptionKey = fileKey != null ? fileKey : RandomBytes(32);

                byte[] userValidationSalt = RandomBytes(8);
                byte[] userKeySalt = RandomBytes(8);
                // /U is the 32-byte hash followed by the validation salt and the key salt, 48
                // bytes in all; CheckUserPassword reads the salt at offset 32 and
                // ComputeFileKey(bool, ...) the salt at offset 40.
                userKey = Concat(Hash(revision, user, userValidationSalt, null), userValidationSalt, userKeySalt);
                // /UE is the 32-byte file key encrypted in CBC mode with a zero IV and no padding,
                // under the hash of the password and the key salt; the key fills exactly two
                // blocks.
                userEncryptionKey = AesNoPadding(true, Hash(revision, user, userKeySalt, null), new byte[16], encryptionKey, CipherMode.CBC);

                byte[] ownerValidationSalt = RandomBytes(8);
                byte[] ownerKeySalt = RandomBytes(8);
                // The owner hashes include the complete 48-byte /U, so /U must already be computed
                // here; swapping the user and owner blocks would produce an /O that does not
                // verify.
                ownerKey = Concat(Hash(revision, owner, ownerValidationSalt, userKey), ownerValidationSalt, ownerKeySalt);
                ownerEncryptionKey = AesNoPadding(true, Hash(revision, owner, ownerKeySalt, userKey), new byte[16], encryptionKey, CipherMode.CBC);

                byte[] perms = new byte[16];
                // Bytes 0 to 3 hold /P, low byte first; the reversal keeps that order on
                // big-endian hosts.
                BitConverter.GetBytes(Permissions).CopyTo(perms, 0);
                if (!BitConverter.IsLittleEndian) Array.Reverse(perms, 0, 4);
                perms[4] = perms[5] = perms[6] = perms[7] = 0xFF;
                // Byte 8 records EncryptMetadata, bytes 9 to 11 form the marker that
                // ComputeFileKey(bool, ...) checks on load, and bytes 12 to 15 are random.
                perms[8] = (byte)(encryptMetadata ? 'T' : 'F');
                perms[9] = (byte)'a';
                perms[10] = (byte)'d';
                perms[11] = (byte)'b';
                Array.Copy(RandomBytes(4), 0, perms, 12, 4);
                // One 16-byte block encrypted in ECB mode with the file key, so no IV is involved.
                permsValue = AesNoPadding(true, encryptionKey, null, perms, CipherMode.ECB);
            }
            else
            {
                // Revisions 2 to 4: a null user password becomes empty, and an empty owner
                // password falls back to the user password, as in the branch above.
                byte[] user = userPassword != null ? userPassword : new byte[0];
                byte[] owner = (ownerPassword != null && ownerPassword.Length > 0) ? ownerPassword : user;
                // /O comes first because both ComputeFileKey and the check on load hash /O into
                // the file key.
                ownerKey = ComputeOwnerKey(owner, user);
                // A given file key replaces the one derived from the password, and /U is then
                // computed from that key; /O still comes from the passwords.
                if (fileKey != null)
                {
                    encryptionKey = fileKey;
                    userKey = ComputeUserKey(encryptionKey);
                }
                else
                {
                    encryptionKey = ComputeFileKey(user, ownerKey);
                    userKey = ComputeUserKey(encryptionKey);
                }
            }
        }

        /// <summary>Creates the /Encrypt dictionary of the standard security handler.</summary>
        internal PDFCosObject CreateEncryptionDictionary()
        {
            int revision = Revision;
            PDFCosObject encrypt = new PDFCosObject();
            PDFDictionary dict = encrypt.Dictionary;
            dict.SetName("/Filter", "/Standard");
            // /R and /P are taken from the same derived properties that the key computations used,
            // so they match the values stored in /O, /U and /Perms.
            dict.SetInt("/R", revision);
            dict.SetInt("/P", Permissions);
            // These are 32 bytes for revisions 2 to 4 and 48 bytes for revisions 5 and 6.
            dict.SetStringAsBytes("/O", ownerKey);
            dict.SetStringAsBytes("/U", userKey);
            switch (revision)
            {
                case 2:
                    dict.SetInt("/V", 1);
                    dict.SetInt("/Length", 40);
                    break;
                case 3:
                    dict.SetInt("/V", 2);
                    // Example: Use128BitKey gives KeyLength 16 and /Length 128.
                    dict.SetInt("/Length", KeyLength * 8);
                    break;
                // Handles revisions 4, 5 and 6, and any other revision an imported file carries.
                default:
                    bool aes256 = revision >= 5;
                    dict.SetInt("/V", aes256 ? 5 : 4);
                    dict.SetInt("/Length", aes256 ? 256 : 128);
                    PDFDictionary stdCF = new PDFDictionary();
                    stdCF.SetName("/Type", "/CryptFilter");
                    stdCF.SetName("/AuthEvent", "/DocOpen");
                    // For revision 4 the crypt method follows IsAes, so the setting of
                    // EncryptionAlgorithm decides between /AESV2 and /V2.
                    stdCF.SetName("/CFM", aes256 ? "/AESV3" : (IsAes ? "/AESV2" : "/V2"));
                    // The crypt filter's /Length is in bytes, while the top-level /Length above is
                    // in bits.
                    stdCF.SetInt("/Length", aes256 ? 32 : 16);
                    PDFDictionary cf = new PDFDictionary();
                    cf.SetDictionary("/StdCF", stdCF);
                    dict.SetDictionary("/CF", cf);
                    dict.SetName("/StmF", "/StdCF");
                    dict.SetName("/StrF", "/StdCF");
                    // Written only when false, because a missing /EncryptMetadata is read as true.
                    if (!encryptMetadata)
                        dict.SetBoolean("/EncryptMetadata", false);
                    if (aes256)
                    {
                        dict.SetStringAsBytes("/OE", ownerEncryptionKey);
                        dict.SetStringAsBytes("/UE", userEncryptionKey);
                        dict.SetStringAsBytes("/Perms", permsValue);
                    }
                    break;
            }
            return encrypt;
        }
        #endregion

        #region Reading
        /// <summary>
        /// Checks the user password against /U. On success the file key is kept (revisions 2-4).
        /// </summary>
        internal bool CheckUserPassword(byte[] u, byte[] o)
        {
            // Stores the file's /U and /O first, so that key computations and later calls see
            // them; this happens even when the check fails.
            userKey = u;
            ownerKey = o;
            int revision = Revision;
            if (revision >= 5)
            {
                // Revisions 5 and 6: only the first 32 bytes of /U are compared with the hash of
                // the password and the validation salt at bytes 32 to 39. The file key is not
                // recovered here, so ComputeFileKey(bool, ...) must follow.
                byte[] password = Utf8Password(userPassword, unicodeUserPassword);
                if (u == null || u.Length < 48)
                    return false;
                byte[] hash = Hash(revision, password, Slice(u, 32, 8), null);
                return Equal(hash, 0, u, 0, 32);
            }
            // Revisions 2 to 4: derives the file key from the candidate password and /O, then
            // recomputes /U. Revision 2 compares all 32 bytes; later revisions compare only the
            // first 16, since ComputeUserKey pads the rest with zeros that do not depend on the
            // key.
            byte[] key = ComputeFileKey(userPassword != null ? userPassword : new byte[0], o);
            byte[] expected = ComputeUserKey(key);
            int compareLength = revision == 2 ? 32 : 16;
            if (u == null || u.Length < compareLength || !Equal(expected, 0, u, 0, compareLength))
                return false;
            // The file key is kept only on success, so a failed check leaves any earlier key in
            // place.
            encryptionKey = key;
            return true;
        }

        /// <summary>
        /// Checks the owner password against /O. On success the file key is kept (revisions 2-4).
        /// </summary>
        internal bool CheckOwnerPassword(byte[] u, byte[] o)
        {
            userKey = u;
            ownerKey = o;
            int revision = Revision;
            if (revision >= 5)
            {
                // Revisions 5 and 6: hashes the password with the owner validation salt at bytes
                // 32 to 39 of /O together with all 48 bytes of /U, and compares the result with
                // the first 32 bytes of /O.
                byte[] password = Utf8Password(ownerPassword, unicodeOwnerPassword);
                if (o == null || o.Length < 48 || u == null || u.Length < 48)
                    return false;
                byte[] hash = Hash(revision, password, Slice(o, 32, 8), Slice(u, 0, 48));
                return Equal(hash, 0, o, 0, 32);
            }
            if (o == null || o.Length < 32)
                return false;
            // The owner password gives the RC4 key that recovers the user password from /O.
            byte[] rc4Key = ComputeOwnerRC4Key(ownerPassword != null ? ownerPassword : new byte[0]);
            // /O holds the padded user password encrypted under the owner key. Revision 3 and
            // later undo the 20 passes in reverse order, 19 down to 0, mirroring ComputeOwnerKey;
            // XorKey with 0 returns the key unchanged.
            byte[] user = Slice(o, 0, 32);
            if (revision == 2)
            {
                user = RC4(rc4Key, user);
            }
            else
            {
                for (int i = 19; i >= 0; i--)
                    user = RC4(XorKey(rc4Key, i), user);
            }
            // The recovered 32-byte padded password is swapped in temporarily so that
            // CheckUserPassword derives the file key from it. PadPassword keeps it as it is, and
            // the caller's password is restored afterwards; on success the file key stays set.
            byte[] savedPassword = userPassword;
            userPassword = user;
            bool valid = CheckUserPassword(u, o);
            userPassword = savedPassword;
            return valid;
        }

        /// <summary>
        /// Recovers the AES-256 file key from /UE (user) or /OE (owner) once a password has been
        /// checked, and checks /Perms against /P.
        /// </summary>
        internal void ComputeFileKey(bool isUser, byte[] u, byte[] ue, byte[] o, byte[] oe, byte[] perms)
        {
            int revision = Revision;
            byte[] intermediateKey;
            byte[] encryptedKey;
            if (isUser)
            {
                // The user key salt is bytes 40 to 47 of /U. The owner path takes bytes 40 to 47
                // of /O and adds all 48 bytes of /U, matching how InitializeEncryption produced
                // /OE.
                intermediateKey = Hash(revision, Utf8Password(userPassword, unicodeUserPassword), Slice(u, 40, 8), null);
                encryptedKey = ue;
            }
            else
            {
                intermediateKey = Hash(revision, Utf8Password(ownerPassword, unicodeOwnerPassword), Slice(o, 40, 8), Slice(u, 0, 48));
                encryptedKey = oe;
            }
            if (encryptedKey == null || encryptedKey.Length < 32)
                throw new PDFInvalidPasswordException("Can not decrypt pdf file. Invalid encryption key.");
            // Reverses the /UE or /OE encryption: CBC mode, zero IV, no padding, yielding a
            // 32-byte file key.
            encryptionKey = AesNoPadding(false, intermediateKey, new byte[16], Slice(encryptedKey, 0, 32), CipherMode.CBC);
            // When /Perms is present, it is decrypted with the recovered key and only the marker
            // in bytes 9 to 11 is compared; /P and byte 8 are not checked. A wrong password yields
            // a wrong key, and the marker then fails to match.
            if (perms != null && perms.Length >= 16)
            {
                byte[] plain = AesNoPadding(false, encryptionKey, null, Slice(perms, 0, 16), CipherMode.ECB);
                if (plain[9] != 'a' || plain[10] != 'd' || plain[11] != 'b')
                    throw new PDFInvalidPasswordException("Can not decrypt pdf file. Invalid password.");
            }
        }
        #endregion

        #region Object encryption
        /// <summary>Computes the key of one object (algorithm 1; the file key for AES-256).</summary>
        internal byte[] ComputeObjectKey(int objectNumber, int generation)
        {
            // Revisions 5 and 6 use the file key unchanged for every object.
            if (Revision >= 5)
                return encryptionKey;
            // The input is the n-byte key, then the low 3 bytes of the object number and the low 2
            // of the generation, low byte first, plus 4 more bytes for AES. Example: revision 2 (n
            // = 5) hashes 10 bytes and gives a 10-byte key.
            int n = encryptionKey.Length;
            bool aes = IsAes;
            byte[] data = new byte[n + 5 + (aes ? 4 : 0)];
            Array.Copy(encryptionKey, data, n);
            data[n] = (byte)objectNumber;
            data[n + 1] = (byte)(objectNumber >> 8);
            data[n + 2] = (byte)(objectNumber >> 16);
            data[n + 3] = (byte)generation;
            data[n + 4] = (byte)(generation >> 8);
            if (aes)
            {
                data[n + 5] = 0x73; data[n + 6] = 0x41; data[n + 7] = 0x6C; data[n + 8] = 0x54; // "sAlT"
            }
            byte[] hash = MD5Hash(data);
            // MD5 gives 16 bytes, so the length is capped: n = 5 gives 10 bytes, while n = 16
            // gives min(21, 16) = 16.
            return Slice(hash, 0, Math.Min(n + 5, 16));
        }

        /// <summary>Starts an RC4 cipher with the given key bytes.</summary>
        internal void InitCipher(byte[] key, int offset, int length)
        {
            // RC4 key schedule: the key bytes repeat cyclically over the 256 steps when length is
            // less than 256.
            rc4State = new byte[256];
            for (int i = 0; i < 256; i++)
                rc4State[i] = (byte)i;
            int j = 0;
            for (int i = 0; i < 256; i++)
            {
                j = (j + rc4State[i] + key[offset + (i % length)]) & 0xFF;
                byte t = rc4State[i]; rc4State[i] = rc4State[j]; rc4State[j] = t;
            }
            // Resetting the indexes makes each InitCipher start a new keystream.
            rc4X = 0;
            rc4Y = 0;
        }

        /// <summary>Runs the RC4 cipher started by InitCipher over length bytes of input.</summary>
        internal void EncryptData(byte[] input, int offset, int length, byte[] output)
        {
            // Output is written from index 0 whatever the input offset is, so output must hold at
            // least length bytes.
            for (int k = 0; k < length; k++)
            {
                rc4X = (rc4X + 1) & 0xFF;
                rc4Y = (rc4Y + rc4State[rc4X]) & 0xFF;
                byte t = rc4State[rc4X]; rc4State[rc4X] = rc4State[rc4Y]; rc4State[rc4Y] = t;
                output[k] = (byte)(input[offset + k] ^ rc4State[(rc4State[rc4X] + rc4State[rc4Y]) & 0xFF]);
            }
        }

        /// <summary>Encrypts a string or stream of the given object.</summary>
        internal byte[] Encrypt(int objectNumber, int generation, byte[] data)
        {
            if (data == null)
                return null;
            byte[] key = ComputeObjectKey(objectNumber, generation);
            if (IsAes)
            {
                // A fresh random IV is drawn for every call and prepended, so that Decrypt can
                // read it back. PKCS7 always adds 1 to 16 bytes. Example: 20 bytes of data give 16
                // + 32 = 48 bytes of output.
                byte[] iv = RandomBytes(16);
                using (SymmetricAlgorithm aes = CreateAes(key, iv, CipherMode.CBC, PaddingMode.PKCS7))
                using (ICryptoTransform transform = aes.CreateEncryptor())
                {
                    byte[] cipher = transform.TransformFinalBlock(data, 0, data.Length);
                    return Concat(iv, cipher);
                }
            }
            // RC4 is symmetric, so Decrypt makes the same call.
            return RC4(key, data);
        }

        /// <summary>Decrypts a string or stream of the given object.</summary>
        internal byte[] Decrypt(int objectNumber, int generation, byte[] data)
        {
            if (data == null)
                return null;
            byte[] key = ComputeObjectKey(objectNumber, generation);
            if (IsAes)
            {
                // The first block is the IV; what follows is padded ciphertext.
                if (data.Length < 32 || (data.Length % 16) != 0)
                    return data.Length <= 16 ? new byte[0] : data;
                // Only data of at least 32 bytes and a multiple of 16 reaches this point. Shorter
                // or uneven input returns empty when it is 16 bytes or less, and unchanged
                // otherwise.
                using (SymmetricAlgorithm aes = CreateAes(key, Slice(data, 0, 16), CipherMode.CBC, PaddingMode.None))
                using (ICryptoTransform transform = aes.CreateDecryptor())
                {
                    byte[] plain = transform.TransformFinalBlock(data, 16, data.Length - 16);
                    // Padding is removed by hand so that a bad final byte cannot throw. Example: a
                    // final byte of 4 strips 4 bytes; a final byte of 0 or above 16 keeps
                    // everything. The other padding bytes are not compared.
                    int pad = plain.Length > 0 ? plain[plain.Length - 1] : 0;
                    if (pad < 1 || pad > 16 || pad > plain.Length)
                        pad = 0;
                    return Slice(plain, 0, plain.Length - pad);
                }
            }
            return RC4(key, data);
        }
        #endregion

        #region Key algorithms
        private static byte[] PadPassword(byte[] password)
        {
            // Example: a 5-byte password is followed by the first 27 padding bytes; a longer
            // password is cut to 32 bytes, and null gives the padding alone.
            byte[] padded = new byte[32];
            int length = password == null ? 0 : Math.Min(password.Length, 32);
            if (length > 0)
                Array.Copy(password, padded, length);
            Array.Copy(PasswordPadding, 0, padded, length, 32 - length);
            return padded;
        }

        /// <summary>Algorithm 2: the file key from the user password.</summary>
        private byte[] ComputeFileKey(byte[] user, byte[] o)
        {
            // The MD5 input is the padded password, /O, /P, the document ID, and four 0xFF bytes
            // when the revision is 4 or later and metadata is not encrypted.
            int revision = Revision;
            int n = KeyLength;
            using (MemoryStream data = new MemoryStream())
            {
                data.Write(PadPassword(user), 0, 32);
                data.Write(o, 0, o.Length);
                int p = Permissions;
                // Shifts write /P low byte first, whatever the host byte order is.
                data.WriteByte((byte)p); data.WriteByte((byte)(p >> 8)); data.WriteByte((byte)(p >> 16)); data.WriteByte((byte)(p >> 24));
                byte[] id = documentID != null ? documentID : new byte[0];
                data.Write(id, 0, id.Length);
                if (revision >= 4 && !encryptMetadata)
                {
                    data.WriteByte(0xFF); data.WriteByte(0xFF); data.WriteByte(0xFF); data.WriteByte(0xFF);
                }
                byte[] hash = MD5Hash(data.ToArray());
                // Each of the 50 rounds hashes only the first n bytes of the previous digest; for
                // n = 5, every round hashes 5 bytes.
                if (revision >= 3)
                {
                    for (int i = 0; i < 50; i++)
                        hash = MD5Hash(Slice(hash, 0, n));
                }
                return Slice(hash, 0, n);
            }
        }

        /// <summary>The RC4 key made from the owner password (algorithm 3, steps a-d).</summary>
        private byte[] ComputeOwnerRC4Key(byte[] owner)
        {
            // Unlike ComputeFileKey, the 50 rounds here hash the full 16-byte digest, and only the
            // final result is cut to n bytes.
            int n = KeyLength;
            byte[] hash = MD5Hash(PadPassword(owner));
            if (Revision >= 3)
            {
                for (int i = 0; i < 50; i++)
                    hash = MD5Hash(hash);
            }
            return Slice(hash, 0, n);
        }

        /// <summary>Algorithm 3: the /O value.</summary>
        private byte[] ComputeOwnerKey(byte[] owner, byte[] user)
        {
            byte[] rc4Key = ComputeOwnerRC4Key(owner);
            // Revision 2 uses a single pass; later revisions add 19 passes, each keyed with the
            // key XORed with the pass number, 1 to 19.
            byte[] result = RC4(rc4Key, PadPassword(user));
            if (Revision >= 3)
            {
                for (int i = 1; i <= 19; i++)
                    result = RC4(XorKey(rc4Key, i), result);
            }
            return result;
        }

        /// <summary>Algorithms 4 and 5: the /U value from the file key.</summary>
        private byte[] ComputeUserKey(byte[] key)
        {
            // Revision 2 encrypts the padding itself, giving 32 bytes. Later revisions hash the
            // padding and the ID, run 20 RC4 passes over the 16-byte digest, and append 16 zero
            // bytes to reach 32.
            if (Revision == 2)
                return RC4(key, PasswordPadding);
            byte[] hash = MD5Hash(Concat(PasswordPadding, documentID != null ? documentID : new byte[0]));
            byte[] result = RC4(key, hash);
            for (int i = 1; i <= 19; i++)
                result = RC4(XorKey(key, i), result);
            return Concat(result, new byte[16]);
        }

        /// <summary>
        /// The password hash of revision 5 (SHA-256) and revision 6 (algorithm 2.B).
        /// </summary>
        private static byte[] Hash(int revision, byte[] password, byte[] salt, byte[] userData)
        {
            // The first key is SHA-256 of the password, the salt and the optional 48-byte /U;
            // revision 5 returns it directly.
            byte[] udata = userData != null ? userData : new byte[0];
            byte[] k;
            using (SHA256 sha = SHA256.Create())
                k = sha.ComputeHash(Concat(password, salt, udata));
            if (revision < 6)
                return k;

            int round = 0;
            while (true)
            {
                // Each round encrypts 64 copies of password + K + userData. Because the copy count
                // is 64, the length is always a multiple of 16, so AES needs no padding.
                byte[] block = Concat(password, k, udata);
                byte[] k1 = new byte[block.Length * 64];
                for (int i = 0; i < 64; i++)
                    Array.Copy(block, 0, k1, i * block.Length, block.Length);
                // The key is the first 16 bytes of K and the IV the next 16; since K is 32, 48 or
                // 64 bytes, both slices always exist.
                byte[] e = AesNoPadding(true, Slice(k, 0, 16), Slice(k, 16, 16), k1, CipherMode.CBC);
                int sum = 0;
                for (int i = 0; i < 16; i++)
                    sum += e[i];
                HashAlgorithm next;
                switch (sum % 3)
                {
                    case 0: next = SHA256.Create(); break;
                    case 1: next = SHA384.Create(); break;
                    default: next = SHA512.Create(); break;
                }
                using (next)
                    k = next.ComputeHash(e);
                round++;
                // At least 64 rounds run; after that the loop stops once the last byte of E is no
                // greater than round - 32. Example: round 64 stops if that byte is 32 or less,
                // round 65 if it is 33 or less.
                if (round >= 64 && e[e.Length - 1] <= round - 32)
                    break;
            }
            // K may be 48 or 64 bytes after SHA-384 or SHA-512, so only its first 32 bytes are
            // returned.
            return Slice(k, 0, 32);
        }

        /// <summary>A password for revisions 5 and 6: UTF-8, at most 127 bytes.</summary>
        private static byte[] Utf8Password(byte[] password, string unicodePassword)
        {
            // A non-empty string takes precedence over the byte password; example: 200 UTF-8 bytes
            // are cut to the first 127.
            byte[] bytes = !string.IsNullOrEmpty(unicodePassword) ? Encoding.UTF8.GetBytes(unicodePassword) : password;
            if (bytes == null)
                return new byte[0];
            return bytes.Length > 127 ? Slice(bytes, 0, 127) : bytes;
        }
        #endregion

        #region Primitives
        private static byte[] RC4(byte[] key, byte[] data)
        {
            // A fresh instance runs each call, so the RC4 state of the manager that calls it is
            // left untouched.
            PDFSecurityManager cipher = new PDFSecurityManager();
            cipher.InitCipher(key, 0, key.Length);
            byte[] output = new byte[data.Length];
            cipher.EncryptData(data, 0, data.Length, output);
            return output;
        }

        private static byte[] XorKey(byte[] key, int value)
        {
            byte[] result = new byte[key.Length];
            // Callers pass values from 0 to 19, so every result byte is the key byte with its low
            // five bits altered.
            for (int i = 0; i < key.Length; i++)
                result[i] = (byte)(key[i] ^ value);
            return result;
        }

        private static byte[] MD5Hash(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
                return md5.ComputeHash(data);
        }

        private static SymmetricAlgorithm CreateAes(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            // Rijndael with a 128-bit block is AES; the key size follows the key assigned, 16 or
            // 32 bytes here.
            SymmetricAlgorithm aes = Rijndael.Create();
            aes.BlockSize = 128;
            aes.Mode = mode;
            aes.Padding = padding;
            aes.Key = key;
            // A null IV becomes 16 zero bytes, which is what the ECB callers pass.
            aes.IV = iv != null ? iv : new byte[16];
            return aes;
        }

        private static byte[] AesNoPadding(bool encrypt, byte[] key, byte[] iv, byte[] data, CipherMode mode)
        {
            // With no padding the data must be a whole number of 16-byte blocks; callers pass 16,
            // 32 or 64-copy buffers.
            using (SymmetricAlgorithm aes = CreateAes(key, iv, mode, PaddingMode.None))
            using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                return transform.TransformFinalBlock(data, 0, data.Length);
        }

        private static byte[] RandomBytes(int count)
        {
            byte[] bytes = new byte[count];
            // Salts, file keys and IVs all come from RandomNumberGenerator, not from
            // System.Random.
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return bytes;
        }

        private static byte[] Slice(byte[] data, int offset, int length)
        {
            byte[] result = new byte[length];
            // Array.Copy throws when the range runs past the end, which is why callers check
            // lengths such as 48 for /U first.
            Array.Copy(data, offset, result, 0, length);
            return result;
        }

        private static byte[] Concat(params byte[][] parts)
        {
            int length = 0;
            // Every part must be non-null, which is why callers replace a null ID or userData with
            // an empty array first.
            foreach (byte[] part in parts)
                length += part.Length;
            byte[] result = new byte[length];
            int offset = 0;
            foreach (byte[] part in parts)
            {
                Array.Copy(part, 0, result, offset, part.Length);
                offset += part.Length;
            }
            return result;
        }

        private static bool Equal(byte[] a, int aOffset, byte[] b, int bOffset, int length)
        {
            // Returns at the first differing byte; callers guarantee both ranges are long enough.
            for (int i = 0; i < length; i++)
            {
                if (a[aOffset + i] != b[bOffset + i])
                    return false;
            }
            return true;
        }
        #endregion
    }
}
