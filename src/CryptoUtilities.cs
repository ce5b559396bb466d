using System;
using System.Text;

// RC4, as the receipt protocol with the store server needs it; the cipher text travels as Base64.
public static class CryptoUtilities
{
	private const string ENCRYPT_KEY_SETTING_KEY = "StoreKey";

	public static string encrypt_key()
	{
		return GameSettings.get_string(ENCRYPT_KEY_SETTING_KEY);
	}

	public static string gc_rc4_encrypt(string key, string text)
	{
		return Convert.ToBase64String(rc4(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text)));
	}

	public static string gc_rc4_decrypt(string key, string text)
	{
		try
		{
			return Encoding.UTF8.GetString(rc4(Encoding.UTF8.GetBytes(key), Convert.FromBase64String(text)));
		}
		catch (FormatException)
		{
			return null;
		}
	}

	private static byte[] rc4(byte[] key, byte[] data)
	{
		byte[] state = new byte[256];
		for (int i = 0; i < 256; ++i)
		{
			state[i] = (byte)i;
		}

		for (int i = 0, j = 0; i < 256; ++i)
		{
			j = (j + state[i] + key[i % key.Length]) & 0xFF;
			byte swap = state[i]; state[i] = state[j]; state[j] = swap;
		}

		byte[] result = new byte[data.Length];
		for (int n = 0, i = 0, j = 0; n < data.Length; ++n)
		{
			i = (i + 1) & 0xFF;
			j = (j + state[i]) & 0xFF;
			byte swap = state[i]; state[i] = state[j]; state[j] = swap;
			result[n] = (byte)(data[n] ^ state[(state[i] + state[j]) & 0xFF]);
		}
		return result;
	}
}
