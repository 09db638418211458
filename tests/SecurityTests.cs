/*
 * Checks that data encrypted by Security can be decrypted back in each of its forms: strings,
 * streams and files. These tests need no database.
 */
using System;
using System.IO;
using System.Text;
using Bralerio.Shared;
using Xunit;

public class SecurityTests
{
	private readonly Security security = new Security();

	[Theory]
	[InlineData("key", "Policy 1001 ~ Rao ~ 24000")]
	[InlineData("a longer key than eight", "")]
	[InlineData("clé", "Policy 1001")]
	public void EncryptsAndDecryptsStringsInEachForm(string key, string text)
	{
		// The cases cover a short key, a key longer than eight characters, an empty text and a
		// non-ASCII key.
		string des = security.Encrypt(key, text), aes = security.Encrypt256(key, text);
		Assert.NotEqual(des, aes);
		Assert.Equal(text, security.Decrypt(key, des));
		Assert.Equal(text, security.Decrypt64(key, security.Encrypt64(key, text)));
		Assert.Equal(text, security.Decrypt256(key, aes));
		// VMProProtect must read what Encrypt writes when given the same key.
		Assert.Equal(text, new VMProProtect().Decrypt(key, des));
	}

	[Fact]
	public void EncryptsAndDecryptsStreamsAndFiles()
	{
		byte[] data = Encoding.UTF8.GetBytes(new string('x', 2500) + "end");
		MemoryStream encrypted = security.EncryptStream256("key", new MemoryStream(data));
		Assert.NotEqual(data, encrypted.ToArray());
		Assert.Equal(data, security.DecryptStream256("key", encrypted).ToArray());

		string plain = Path.GetTempFileName(), secret = Path.GetTempFileName(), back = Path.GetTempFileName();
		File.WriteAllBytes(plain, data);
		// Both output files start with 5000 zero bytes, more than the 2503 bytes of data, so the
		// final comparison only passes if the output replaces the old contents in full.
		File.WriteAllBytes(secret, new byte[5000]);
		File.WriteAllBytes(back, new byte[5000]);
		security.EncryptFile256("key", plain, secret);
		security.DecryptFile256("key", secret, back);
		Assert.Equal(data, File.ReadAllBytes(back));
		// Assert.Throws needs the exact System.Exception type, not a subclass of it.
		Assert.Throws<Exception>(() => security.EncryptFile256("key", plain + ".missing", secret));
	}
}
