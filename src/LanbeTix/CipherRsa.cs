/*
 * Keeps one RSA public key and one private key in static fields shared by the whole process.
 * InitializePublicKey reads a PEM certificate so that EncryptToBase64 can run.
 * InitializePrivateKey loads a password-protected PFX so that DecryptFromBase64 can run. Each of
 * those two methods throws until its own initializer has set its key. Text is converted as ASCII,
 * and ciphertext is carried as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;



namespace LanbeTix
{
	public class CipherRsa
	{
    	private static RSACryptoServiceProvider mDecryptRsaCSP = null;	//RSA秘密鍵
    	private static RSACryptoServiceProvider mEncryptRsaCSP = null;	//RSA公開鍵

		public static void InitializePublicKey(byte[] bytes)
		{
			var publicKey     = Encoding.ASCII.GetString(bytes);
            var beginCert     = string.Format("-----BEGIN CERTIFICATE-----");
            var endCert       = string.Format("-----END CERTIFICATE-----");
            // The Base64 body starts just past the BEGIN marker and ends at the first END marker
            // after it, and newlines are removed from it before decoding.
            var beginCertIdx  = publicKey.IndexOf(beginCert) + beginCert.Length;
            var endCertIdx    = publicKey.IndexOf(endCert, beginCertIdx);
            var publicKeyPure = publicKey.Substring(beginCertIdx, endCertIdx - beginCertIdx);
            publicKeyPure     = publicKeyPure.Replace("\n", string.Empty);
            
			var publicKeyBase64 = Convert.FromBase64String(publicKeyPure);
			var x509Cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(publicKeyBase64);
            var rsaKey = x509Cert.PublicKey.Key;
            // The cast throws InvalidCastException if the certificate's key is not an
            // RSACryptoServiceProvider.
            mEncryptRsaCSP = (RSACryptoServiceProvider)rsaKey;

		}

		// テキストを暗号化し、Base64文字列にして返します
		public static string EncryptToBase64( string plainText )
		{
		    if (mEncryptRsaCSP == null)
		    {
		        throw new Exception("Rsa.EncryptToBase64 : mEncryptRsaCSP is null");
		    }
		    var plainTextBytes = Encoding.ASCII.GetBytes(plainText);
		    // Passing false selects PKCS#1 v1.5 padding instead of OAEP, and input longer than the
		    // key allows makes Encrypt throw.
		    var encryptedBytes = mEncryptRsaCSP.Encrypt(plainTextBytes, false);
		    var cipherBase64Text = Convert.ToBase64String(encryptedBytes);
		    return cipherBase64Text;
		}


		public static void InitializePrivateKey(byte[] pfxBytes, string password)
		{
			// MachineKeySet stores the imported key in the machine key store instead of the
			// current user's store.
			var x509Cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(pfxBytes, password, X509KeyStorageFlags.MachineKeySet);
			var rsaKey = x509Cert.PrivateKey;
			mDecryptRsaCSP = (RSACryptoServiceProvider)rsaKey;

			// PrivateKey is null when the PFX holds no private key, and casting null stays null,
			// so this check reports that case.
			if (mDecryptRsaCSP == null)
			{
				throw new Exception("Rsa.InitializePrivateKey : mDecryptRsaCSP is null");
			}
		}

		// Base64から暗号を復号して、テキストにして返します
		public static string DecryptFromBase64(string cipherBase64Text)
		{
			if (mDecryptRsaCSP == null)
			{
				throw new Exception("Rsa.DecryptFromBase64 : mDecryptRsaCSP is null");
			}

		    var decryptedBytes = mDecryptRsaCSP.Decrypt(Convert.FromBase64String(cipherBase64Text), false);
		    if (decryptedBytes == null)
		    {
		        throw new Exception("Rsa.DecryptFromBase64 : decryptedBytes is null");
		    }
		    var plainText = Encoding.ASCII.GetString(decryptedBytes);
		    return plainText;
		}
	}
}
