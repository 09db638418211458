/*
 * Gives symmetric encryption of strings, streams and files with the .NET crypto classes. Encrypt
 * and Decrypt, which Encrypt64 and Decrypt64 forward to, use DES with an 8-byte key derived from
 * the caller's key text. The 256 methods use RijndaelManaged with a 24-byte key derived from the
 * key text plus SEED_KEY_BASE. Strings travel as Base64, and the stream methods read the whole
 * input from position 0 into a new MemoryStream that the file methods copy into a freshly created
 * output file. Each call builds its own algorithm object, and the fields are fixed values shared
 * by every call, so decryption needs the same key text and the same method family as encryption.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Bralerio.Shared {
    internal class Security
    {
        /// <summary>
        /// 16-byte IV for every Rijndael encryptor and decryptor; its length matches the default
        /// 128-bit block size, and encryption and decryption must use the same bytes or the first
        /// decrypted block comes out wrong.
        /// </summary>
        byte[] VECTOR_IV_256 = new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

        /// <summary>
        /// Appended to the key text by GetByteKeys256 to fill it out to 24 characters; changing it
        /// changes every 24-byte key and leaves existing ciphertext unreadable.
        /// </summary>
        string SEED_KEY_BASE = "SEED_KEY_PLACEHOLDER_24C";

        /// <summary>
        /// 8-byte IV matching the DES 64-bit block, shared by Encrypt and Decrypt.
        /// </summary>
        byte[] VECTOR_IV_64 = new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

        #region Constructor
        internal Security()
        {
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Trims and upper-cases the key text, appends SEED_KEY_BASE and keeps the first 24
        /// characters. Keys that differ only in case or surrounding spaces therefore give the same
        /// key, and characters past the 24th are ignored. A null strKey throws
        /// NullReferenceException at Trim.
        /// </summary>
        private byte[] GetByteKeys256(string strKey)
        {
            System.Text.UTF8Encoding objUTF8Encoding = null;
            byte[] inputByteArray = null;

            try
            {
                objUTF8Encoding = new System.Text.UTF8Encoding();

                strKey = strKey.Trim().ToUpper();

                strKey = strKey + SEED_KEY_BASE;
                // Substring needs at least 24 characters after the append; fewer throws
                // ArgumentOutOfRangeException.
                strKey = strKey.Substring(0, 24);

                inputByteArray = objUTF8Encoding.GetBytes(strKey);
                // Non-ASCII characters take more than one UTF-8 byte, so the array can exceed 24
                // bytes; Resize cuts it to exactly 24, the length that makes Rijndael use a
                // 192-bit key.
                Array.Resize(ref inputByteArray, 24);
                return inputByteArray;

            }
            catch
            {
                throw;
            }
            finally
            {
                objUTF8Encoding = null;
            }
        }


        /// <summary>
        /// Builds the DES key from the key text alone, with no seed: trim, upper-case, pad with
        /// spaces to 8 and keep the first 8 characters. Example: "abc" becomes "ABC" plus five
        /// spaces, and "  abcdefghij" becomes "ABCDEFGH".
        /// </summary>
        private byte[] GetByteKeys64(string strKey)
        {
            System.Text.UTF8Encoding objUTF8Encoding = null;
            byte[] inputByteArray = null;

            try
            {
                objUTF8Encoding = new System.Text.UTF8Encoding();

                strKey = strKey.Trim().ToUpper();
                strKey = strKey.PadRight(8, ' ');
                strKey = strKey.Substring(0, 8);
                
                inputByteArray = objUTF8Encoding.GetBytes(strKey);
                // As in GetByteKeys256, Resize drops any extra UTF-8 bytes from non-ASCII
                // characters, leaving the 8 bytes DES requires.
                Array.Resize(ref inputByteArray, 8);

                return inputByteArray;

            }
            catch 
            {
                throw;
            }
            finally
            {
                objUTF8Encoding = null;
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Forwards to Encrypt, so its output is the DES form, which Decrypt and Decrypt64 can
        /// read.
        /// </summary>
        internal string Encrypt64(string strKey, string strString)
        {

            try
            {
                return Encrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards to Decrypt, so it reads only DES text from Encrypt or Encrypt64.
        /// </summary>
        internal string Decrypt64(string strKey, string strString)
        {
            try
            {

                return Decrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Encrypts the UTF-8 bytes of strString with DES in the default CBC mode with PKCS7
        /// padding, under the GetByteKeys64 key and VECTOR_IV_64, and returns Base64. Since key and
        /// IV are fixed for a given key text, the same input and key always give the same output.
        /// </summary>
        internal string Encrypt(string strKey, string strString)
        {
            System.Text.UTF8Encoding objUTF8Encoding = null;
            byte[] inputByteArray = null;
            byte[] inString = null;
            System.IO.MemoryStream memStream = null;
            System.Security.Cryptography.CryptoStream cryptStream = null;
            System.Security.Cryptography.SymmetricAlgorithm objSymmetric = null;
            string strRetValue = "";

            try
            {

                inputByteArray = GetByteKeys64(strKey);
                objUTF8Encoding = new System.Text.UTF8Encoding();
                inString = objUTF8Encoding.GetBytes(strString);
                memStream = new System.IO.MemoryStream();

                objSymmetric = new System.Security.Cryptography.DESCryptoServiceProvider();

                cryptStream = new System.Security.Cryptography.CryptoStream(memStream, objSymmetric.CreateEncryptor(inputByteArray,VECTOR_IV_64), System.Security.Cryptography.CryptoStreamMode.Write);

                cryptStream.Write(inString, 0, inString.Length);
                // FlushFinalBlock writes the padded last block; reading memStream before it would
                // miss that block.
                cryptStream.FlushFinalBlock();

                // ToArray copies the whole buffer whatever the stream's Position is.
                strRetValue = System.Convert.ToBase64String(memStream.ToArray());

                return strRetValue;

            }
            catch
            {
                throw;
            }
            finally
            {
                objUTF8Encoding = null;
                inputByteArray = null;
                inString = null;
                // Disposing cryptStream also closes memStream, which does no harm here because its
                // bytes were already copied out.
                if (cryptStream != null)
                    cryptStream.Dispose();
                if (objSymmetric != null)
                    objSymmetric.Dispose();
                memStream = null;
                objSymmetric = null;
                cryptStream = null;
            }
        }
   
        /// <summary>
        /// Reverses Encrypt: Base64-decodes, decrypts with the same derived key and IV, and reads
        /// the bytes as UTF-8. Text that is not valid Base64 throws FormatException, and a wrong
        /// key or damaged data can make FlushFinalBlock throw CryptographicException when the
        /// padding does not check; all errors are rethrown unchanged.
        /// </summary>
        internal string Decrypt(string strKey, string strString)
        {
            System.Text.UTF8Encoding objUTF8Encoding = null;
            byte[] byteKey = null;
            byte[] bytestrString = null;
            System.IO.MemoryStream objMemoryStream = null;
            string strRetValue = "";
            System.Security.Cryptography.SymmetricAlgorithm objSymmetric = null;
            System.Security.Cryptography.CryptoStream cryptStream = null;
            try
            {
                byteKey = GetByteKeys64(strKey);
                objUTF8Encoding = new System.Text.UTF8Encoding();
                bytestrString = System.Convert.FromBase64String(strString);
                objMemoryStream = new System.IO.MemoryStream();

                objSymmetric = new System.Security.Cryptography.DESCryptoServiceProvider();
                cryptStream = new System.Security.Cryptography.CryptoStream(objMemoryStream, objSymmetric.CreateDecryptor(byteKey,VECTOR_IV_64), System.Security.Cryptography.CryptoStreamMode.Write);

                cryptStream.Write(bytestrString, 0, bytestrString.Length);
                cryptStream.FlushFinalBlock();

                strRetValue = objUTF8Encoding.GetString(objMemoryStream.ToArray());

                return strRetValue;

            }
            catch
            {
                throw;
            }
            finally
            {
                objUTF8Encoding = null;
                byteKey = null;
                bytestrString = null;
                if (cryptStream != null)
                    cryptStream.Dispose();
                if (objSymmetric != null)
                    objSymmetric.Dispose();
                objMemoryStream = null;
                objSymmetric = null;
                cryptStream = null;
            }


        }
        /// <summary>
        /// Same steps as Encrypt but with RijndaelManaged, the 24-byte GetByteKeys256 key and
        /// VECTOR_IV_256. Decrypt256 is the matching reader; Decrypt would apply a different
        /// algorithm and key.
        /// </summary>
        internal string Encrypt256(string strKey, string strString)
        {
            
            System.Text.UTF8Encoding objUTF8Encoding = null;
            byte[] inputByteArray = null;
            byte[] inString = null;
            System.IO.MemoryStream memStream = null;
            System.Security.Cryptography.CryptoStream cryptStream = null;
            string strRetValue = "";
            System.Security.Cryptography.SymmetricAlgorithm objSymmetric = null;

            try
            {

                inputByteArray = GetByteKeys256(strKey);
                objUTF8Encoding = new System.Text.UTF8Encoding();
                inString = objUTF8Encoding.GetBytes(strString);
                memStream = new System.IO.MemoryStream();
                
                objSymmetric = new System.Security.Cryptography.RijndaelManaged();
                cryptStream = new System.Security.Cryptography.CryptoStream(memStream, objSymmetric.CreateEncryptor(inputByteArray, VECTOR_IV_256), System.Security.Cryptography.CryptoStreamMode.Write);

                cryptStream.Write(inString, 0, inString.Length);
                cryptStream.FlushFinalBlock();

                strRetValue = System.Convert.ToBase64String(memStream.ToArray());

                return strRetValue;
                
            }
            catch
            {
                throw;
            }
            finally
            {
                objUTF8Encoding = null;
                inputByteArray = null;
                inString = null;
                if (cryptStream != null)
                    cryptStream.Dispose();
                if (objSymmetric != null)
                    objSymmetric.Dispose();
                memStream = null;
                objSymmetric = null;
                cryptStream = null;
            }

        }

        /// <summary>
        /// Reverses Encrypt256 with the same derived key and IV; its errors match Decrypt's,
        /// FormatException for bad Base64 and CryptographicException when the padding fails.
        /// </summary>
        internal string Decrypt256(string strKey, string strString)
        {
            System.Text.UTF8Encoding objUTF8Encoding = null;
            byte[] byteKey = null;
            byte[] bytestrString = null;
            System.IO.MemoryStream objMemoryStream = null;
            System.Security.Cryptography.CryptoStream cryptStream = null;
            string strRetValue = "";
            System.Security.Cryptography.SymmetricAlgorithm objSymmetric = null;

            try
            {
                byteKey = GetByteKeys256(strKey);
                objUTF8Encoding = new System.Text.UTF8Encoding();
                bytestrString = System.Convert.FromBase64String(strString);
                objMemoryStream = new System.IO.MemoryStream();

                objSymmetric = new System.Security.Cryptography.RijndaelManaged();

                cryptStream = new System.Security.Cryptography.CryptoStream(objMemoryStream, objSymmetric.CreateDecryptor(byteKey, VECTOR_IV_256), System.Security.Cryptography.CryptoStreamMode.Write);

                cryptStream.Write(bytestrString, 0, bytestrString.Length);
                cryptStream.FlushFinalBlock();

                strRetValue = objUTF8Encoding.GetString(objMemoryStream.ToArray());

                return strRetValue;

            }
            catch
            {
                throw;
            }
            finally
            {
                objUTF8Encoding = null;
                byteKey = null;
                bytestrString = null;
                if (cryptStream != null)
                    cryptStream.Dispose();
                if (objSymmetric != null)
                    objSymmetric.Dispose();
                objMemoryStream = null;
                objSymmetric = null;
                cryptStream = null;
            }

        }
        /// <summary>
        /// Encrypts all of inputStream into a new MemoryStream in reads of up to 1000 bytes.
        /// Position is set to 0, so the input must be seekable, and it is left at its end. The
        /// returned stream is positioned at its end, so a caller that reads from it must rewind
        /// first; WriteTo, used by EncryptFile256, does not need that.
        /// </summary>
        internal MemoryStream EncryptStream256(string strKey, Stream inputStream)
        {
            byte[] inputByteArray = null;
            MemoryStream objMemoryStream = null;
            byte[] inputBuff = null;
            int bytesRead = 0;
            System.Security.Cryptography.CryptoStream cryptStream = null;
            System.Security.Cryptography.SymmetricAlgorithm objSymmetric = null;

            try
            {
                inputBuff = new byte[1000];
                inputByteArray = GetByteKeys256(strKey);
                objMemoryStream = new MemoryStream();

                objSymmetric = new System.Security.Cryptography.RijndaelManaged();
                cryptStream = new System.Security.Cryptography.CryptoStream(objMemoryStream, objSymmetric.CreateEncryptor(inputByteArray,VECTOR_IV_256), System.Security.Cryptography.CryptoStreamMode.Write);

                inputStream.Position = 0;
                while ((bytesRead = inputStream.Read(inputBuff, 0, 1000)) > 0)
                {
                    cryptStream.Write(inputBuff, 0, bytesRead);
                }

                cryptStream.FlushFinalBlock();
                objMemoryStream.Flush();

                // cryptStream is not disposed, because disposing it would also close the
                // MemoryStream being returned.
                return objMemoryStream;
            }
            catch
            {
                throw;
            }
            finally
            {

                objSymmetric = null;
                cryptStream = null;
                inputByteArray = null;
                inputBuff = null;
            }

        }

        /// <summary>
        /// Mirrors EncryptStream256 with a decryptor. A wrong key or truncated input shows up at
        /// FlushFinalBlock as CryptographicException, when some plaintext may already be in the
        /// MemoryStream.
        /// </summary>
        internal MemoryStream DecryptStream256(string strKey, Stream inputStream)
        {
            
            byte[] byteKey = null;
            byte[] inputBuff = null;
            
            int bytesRead = 0;
            System.Security.Cryptography.CryptoStream cryptStream = null;
            MemoryStream objMemoryStream = null;
            System.Security.Cryptography.SymmetricAlgorithm objSymmetric = null;

            try
            {
                inputBuff = new byte[1000];
                byteKey = GetByteKeys256(strKey);
                objMemoryStream = new MemoryStream();

                objSymmetric = new System.Security.Cryptography.RijndaelManaged();
                cryptStream = new System.Security.Cryptography.CryptoStream(objMemoryStream, objSymmetric.CreateDecryptor(byteKey, VECTOR_IV_256), System.Security.Cryptography.CryptoStreamMode.Write);


                inputStream.Position = 0;
                while ((bytesRead = inputStream.Read(inputBuff, 0, 1000)) > 0)
                {
                    cryptStream.Write(inputBuff, 0, bytesRead);
                }

                cryptStream.FlushFinalBlock();
                objMemoryStream.Flush();

                return objMemoryStream;

            }
            catch 
            {
                throw;
            }
            finally
            {
                objSymmetric = null;
                cryptStream = null;
                byteKey = null;
                inputBuff = null;

            }
        }

        /// <summary>
        /// For FileMode.Open, a missing file is reported with a plain System.Exception before any
        /// FileStream is made. Other modes go straight to FileStream, where Create makes or
        /// truncates the file. The caller owns the returned stream and must close it.
        /// </summary>
        internal Stream OpenFile(string fileName, FileMode fileMode, FileAccess fileAccess)
        {
            Stream fileStream = null;
            FileInfo objFileInfo = null;

            try
            {
                objFileInfo = new FileInfo(fileName);

                if (objFileInfo.Exists == false && fileMode == FileMode.Open)
                {
                    throw new System.Exception("System exception occured in Security. File does not exists.");
                }

                fileStream = new FileStream(fileName, fileMode, fileAccess);

                return fileStream;
            }
            catch 
            {
                throw;
            }
            finally
            {
                objFileInfo = null;
            }
        }

        /// <summary>
        /// Encrypts the whole input in memory through EncryptStream256 and then writes it out, so
        /// memory use grows with file size. The output file is created or truncated before
        /// encryption runs, so a failure leaves it empty; both files are closed in finally on every
        /// path.
        /// </summary>
        internal void EncryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {

            Stream fileStreamInput = null;
            Stream fileStreamOutput = null;
            MemoryStream memStreamOutput = null;

            try
            {

                fileStreamInput = OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                fileStreamOutput = OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);
                memStreamOutput = EncryptStream256(strKey, fileStreamInput);
                memStreamOutput.WriteTo(fileStreamOutput);

            }
            catch
            {
                throw;
            }
            finally
            {
                if (fileStreamInput != null)
                    fileStreamInput.Close();
                if (fileStreamOutput != null)
                    fileStreamOutput.Close();
                memStreamOutput = null;
            }

        }
        /// <summary>
        /// Same flow through DecryptStream256; if decryption throws, the output file, already
        /// created, is left empty and both files are still closed.
        /// </summary>
        internal void DecryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {
           
            Stream fileStreamInput = null;
            Stream fileStreamOutput = null;
            MemoryStream memStreamOutput = null;

            try
            {

                fileStreamInput = OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                fileStreamOutput = OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);
                memStreamOutput = DecryptStream256(strKey, fileStreamInput);

                memStreamOutput.WriteTo(fileStreamOutput);
            }
            catch 
            {
                throw;
            }
            finally
            {
                if (fileStreamInput != null)
                    fileStreamInput.Close();
                if (fileStreamOutput != null)
                    fileStreamOutput.Close();
                memStreamOutput = null;
            }


        }

        #endregion

    }
}
