/*
 * Hashing and signature helpers for license data. A hash comes from SHA-1 or from a 16-byte chunk
 * hasher, chosen by algorithm id. SelectHash picks a full or truncated chunk hash according to the
 * bit size read from the key itself. A signed token is split into a payload and a trailing
 * signature. The signature is decrypted with the key and compared to the payload's hash, and only
 * a match applies the payload to the store.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
	// -------------------------------------------------------------
	internal sealed class SecurityHelper
	{
		private const uint Sha1AlgorithmId = 32772u;
		private const uint ChunkHashAlgorithmId = 32771u;

		// -------------------------------------------------------------
		internal static byte[] ComputeHash(string text, uint algorithmId)
		{
			// Null or empty text yields null rather than a hash of nothing.
			if (ByteHelper.IsNullOrEmpty(text)) return null;

			byte[] bytes = Encoding.UTF8.GetBytes(text);
			return ComputeHash(bytes, algorithmId);
		}

		// -------------------------------------------------------------
		internal static byte[] ComputeHash(byte[] data, uint algorithmId)
		{
			// A single buffer is hashed as a one-element chain, so both overloads share one path.
			byte[][] chunks = new byte[][] { data };
			return ComputeHashChain(chunks, algorithmId);
		}

		// -------------------------------------------------------------
		internal static byte[] ComputeHashChain(byte[][] chunks, uint algorithmId)
		{
			byte[] result;
			if (algorithmId == Sha1AlgorithmId)
			{
				HashAlgorithm sha = SHA1.Create();
				foreach (byte[] chunk in chunks)
				{
					sha.TransformBlock(chunk, 0, chunk.Length, chunk, 0);
				}
				// The zero-length final block only finalizes the hash, with chunks[0] merely
				// supplying an array, so the chain must hold at least one chunk.
				sha.TransformFinalBlock(chunks[0], 0, 0);
				result = sha.Hash;
			}
			else
			{
				// Any id other than the SHA-1 one falls through to the 16-byte chunk hasher.
				var hasher = new ChunkHasher();
				result = new byte[16];
				foreach (byte[] chunk in chunks)
				{
					hasher.Update(chunk, 0, chunk.Length);
				}
				hasher.Finish(result, 0);
			}
			return result;
		}

		// -------------------------------------------------------------
		internal static bool VerifySignedToken(LicenseStore store, byte[] key)
		{
			int keyBits = ReadKeyBits(key);
			// A 64-bit key reads the product id through ByteHelper, and any other size decodes it
			// as Base64.
			byte[] data = keyBits == 64
				? ByteHelper.ToBytes(store.ProductId)
				: Convert.FromBase64String(store.ProductId);

			// The last keyBits/8 bytes form the signature: with 64 bits and 20 bytes of data, that
			// gives 12 bytes of payload and 8 of signature.
			int payloadLength = data.Length - keyBits / 8;
			byte[] payload = new byte[payloadLength];
			Buffer.BlockCopy(data, 0, payload, 0, payloadLength);
			byte[] signature = new byte[data.Length - payloadLength];
			Buffer.BlockCopy(data, payloadLength, signature, 0, signature.Length);

			bool valid = VerifyHmac(payload, signature, key);
			// The store changes only when the signature matches.
			if (valid) store.ApplyPayload(payload);
			return valid;
		}

		// -------------------------------------------------------------
		internal static bool VerifyHmac(byte[] data, byte[] signature, byte[] key)
		{
			byte[] decrypted = BlockCipher.Decrypt(signature, key);
			byte[] hash = SelectHash(key, data);
			// Only hash.Length bytes are compared, so the decrypted block may be longer than the
			// hash.
			return ByteHelper.BytesEqual(decrypted, 0, hash, 0, hash.Length);
		}

		// -------------------------------------------------------------
		internal static byte[] GenerateRandomBytes(int count)
		{
			byte[] bytes = new byte[count];
			var rng = new RNGCryptoServiceProvider();
			// Every byte is nonzero, drawn from the cryptographic generator.
			rng.GetNonZeroBytes(bytes);
			return bytes;
		}

		// -------------------------------------------------------------
		internal static int ReadKeyBits(byte[] key)
		{
			// Reads the 16-bit value at bytes 1 and 2 in the machine's byte order and doubles it,
			// so 32 gives 64 bits.
			return BitConverter.ToInt16(key, 1) * 2;
		}

		// -------------------------------------------------------------
		internal static string ConcatToBase64(byte[] first, byte[] second)
		{
			return Convert.ToBase64String(Concat(first, second));
		}

		// -------------------------------------------------------------
		internal static string ConcatToEncodedString(byte[] first, byte[] second)
		{
			string text = ByteHelper.ToText(Concat(first, second));
			// Splits the text into groups of 4 characters joined by a separator taken from the
			// string table.
			text = ByteHelper.InsertSeparator(text, StringTable.GetString2(22649), 4);
			return text;
		}

		// -------------------------------------------------------------
		internal static byte[] DeriveKeyMask(byte[] key, byte[] data)
		{
			byte[] hash = SelectHash(key, data);
			// This mirrors VerifyHmac: the same selected hash is encrypted with the key, where
			// VerifyHmac decrypts a signature and compares.
			return BlockCipher.Encrypt(hash, key);
		}

		// -------------------------------------------------------------
		internal static byte[] ReadPayload(byte[] key)
		{
			PayloadReader reader = PayloadReader.Parse(key);
			return reader.EncodePublic();
		}

		// -------------------------------------------------------------
		private static byte[] Concat(byte[] first, byte[] second)
		{
			byte[] result = new byte[first.Length + second.Length];
			first.CopyTo(result, 0);
			second.CopyTo(result, first.Length);
			return result;
		}

		// -------------------------------------------------------------
		private static byte[] SelectHash(byte[] key, byte[] data)
		{
			// A key of 128 bits or fewer uses the 7-byte truncation, and a larger key uses the
			// full 16-byte chunk hash.
			byte[] hash = ReadKeyBits(key) <= 128
				? TruncatedHash(data)
				: ComputeHash(data, ChunkHashAlgorithmId);

			// Each leading zero byte is replaced by its position plus one, stopping at the first
			// nonzero byte, so 00 00 5A becomes 01 02 5A.
			for (int i = 0; i < hash.Length && hash[i] == 0; i++)
			{
				hash[i] = (byte)(i + 1);
			}
			return hash;
		}

		// -------------------------------------------------------------
		private static byte[] TruncatedHash(byte[] data)
		{
			byte[] hash = ComputeHash(data, ChunkHashAlgorithmId);
			byte[] result = new byte[7];
			int index = 0;
			// Takes every other byte of the 16-byte hash, indexes 0 through 12, which fills
			// exactly 7 bytes.
			for (int i = 0; i < hash.Length - 2; i += 2)
			{
				result[index] = hash[i];
				index++;
			}
			return result;
		}
	}
}
