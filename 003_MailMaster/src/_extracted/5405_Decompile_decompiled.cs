/*
 * Checks that the assembly file on disk still matches the signature stored inside it, and throws
 * if it does not. A key is decrypted from an embedded resource and loaded into the shared RSA
 * field. The file's headers and sections are then hashed, leaving out the checksum, the
 * certificate directory entry and the signature bytes. The digest is checked against the stored
 * signature with that key, and any failure in these steps counts as tampering.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace hsnLdkMtt9W3LiVovy
{
	internal partial class dlLFmbU8fZgjw22Fes
	{
		/// <summary>
		/// Runs at most once. The RSA field is set before any checking, so later calls return at
		/// once, even if the first call threw. A missing location or a failing setup step skips the
		/// check rather than failing it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[w4ucIbHOkoqnYHvIVa(typeof(w4ucIbHOkoqnYHvIVa.RixbPJm9j5rYxIaVFo<object>[]))]
		internal static void fgRRjcGSFF()
		{
			if (ntbTKSVcrF != null)
			{
				return;
			}
			damuEkbkQrio7n2sw0();
			E4ZrLvxUKBPf3AAB5d(true);
			ntbTKSVcrF = new RSACryptoServiceProvider();
			string location = (string)ulx7YZ373kAv0Vg3JU(UdTnVcvr659LZ3TRRI(typeof(dlLFmbU8fZgjw22Fes).TypeHandle).Assembly);
			if (location == null)
			{
				return;
			}
			if (ae3JCGV28vVP6luBc3(location) == 0)
			{
				return;
			}
			HashAlgorithm hashAlgorithm = null;
			string hashOid = null;
			try
			{
				hashAlgorithm = (HashAlgorithm)Eys7S4oFBOORHRv5Ma();
				hashOid = (string)h9ue9LX7jmelwePSF9("SHA1");
				if (!oboI5S0C5n3qwj77BD(location))
				{
					return;
				}
			}
			catch
			{
				return;
			}
			// Any exception from here on sets this. Only a successful signature check leaves it
			// false.
			bool tampered = false;
			try
			{
				CpJGUxh6wgbKtNBhbG resourceReader = new CpJGUxh6wgbKtNBhbG((Stream)ACPqphe1CaO7EKUeM5(f9ZReepA2S, "5VvExsPa4JYLDSR8fH.tSmDW1ThpyeViorHvR"));
				h2Mg7yCHUvF8X6Sm7R(HYM5rvyiPsBYnO4Ob4(resourceReader), 0L);
				// The resource stream is rewound to 0, and its full length is read as the
				// encrypted key blob.
				byte[] encryptedKey = (byte[])wPgiOLU5QutmVIm2c2(resourceReader, (int)hSv3sE6WDVlE1Igsnb(HYM5rvyiPsBYnO4Ob4(resourceReader)));
				byte[] key = Encoding.ASCII.GetBytes("REPLACE_WITH_32_BYTE_KEY_VALUE__");
				byte[] iv = Encoding.ASCII.GetBytes("REPLACE_WITH_IV_");
				SymmetricAlgorithm algorithm = (SymmetricAlgorithm)A4BtPEmYwCB6T2fbcP();
				// CBC decryption with a fixed 32-byte ASCII key and a 16-byte ASCII IV.
				RvLvBrEEJvZp85pEGM(algorithm, CipherMode.CBC);
				ICryptoTransform decryptor = (ICryptoTransform)GeWBJgayYscfmY26Te(algorithm, key, iv);
				Stream output = (Stream)T1VVxE9eqwI2W0mepZ();
				CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
				CDdKW9hMX7QB81Gxyl(cryptoStream, encryptedKey, 0, encryptedKey.Length);
				CCNa9WNijOfSVAeM6I(cryptoStream);
				D2KZYyjSffSTWCwYhE(ntbTKSVcrF, MUVQdsssnYaf0mGMgw(FBpJck1KltM84HRiRb(), EqVG4rHOU2ST9ERYfy(output)));
				LGOBPZYWWpYaae2wqj(output);
				LGOBPZYWWpYaae2wqj(cryptoStream);
				BYfQwcfHftNfA73MBV(resourceReader);
			}
			catch
			{
				tampered = true;
			}
			if (!tampered)
			{
				try
				{
					FileStream file = new FileStream(location, FileMode.Open, FileAccess.Read, FileShare.Read);
					BinaryReader reader = new BinaryReader((Stream)file);
					byte[] buffer = new byte[65536];
					// With the PE header at 0x80, the first 152 bytes (0x80 + 24) run up to the
					// optional header.
					FtAvXPifRqmMNkNouJ(hashAlgorithm, file, 152u, buffer);
					// Magic 523 (0x20B) marks PE32+, whose fixed optional-header fields take 112
					// bytes rather than 96.
					bool isPe32 = !(SyBcFQAt7ACkZuoSqM(reader) == 523);
					int optionalHeaderLength = isPe32 ? 96 : 112;
					h2Mg7yCHUvF8X6Sm7R(file, 152L);
					p9Vgsi2NZI7HgrNoDY(file, buffer, 0, optionalHeaderLength);
					// Offset 64 of the optional header is the checksum. It is zeroed so that it
					// cannot change the hash.
					buffer[64] = 0;
					buffer[65] = 0;
					buffer[66] = 0;
					buffer[67] = 0;
					Tjq97Wn6c8kHhugvg3(hashAlgorithm, buffer, 0, optionalHeaderLength);
					p9Vgsi2NZI7HgrNoDY(file, buffer, 0, 128);
					// Bytes 32–39 of the data directories are entry 4, the certificate table,
					// zeroed for the same reason.
					buffer[32] = 0;
					buffer[33] = 0;
					buffer[34] = 0;
					buffer[35] = 0;
					buffer[36] = 0;
					buffer[37] = 0;
					buffer[38] = 0;
					buffer[39] = 0;
					Tjq97Wn6c8kHhugvg3(hashAlgorithm, buffer, 0, 128);
					long sectionTable = GoCIxVDkO68UKCnoBB(file);
					// Offset 134 (0x80 + 6) is the section count. Each section header is 40 bytes.
					h2Mg7yCHUvF8X6Sm7R(file, 134L);
					int sectionCount = SyBcFQAt7ACkZuoSqM(reader);
					h2Mg7yCHUvF8X6Sm7R(file, sectionTable);
					FtAvXPifRqmMNkNouJ(hashAlgorithm, file, (uint)(sectionCount * 40), buffer);
					long afterHeaders = GoCIxVDkO68UKCnoBB(file);
					// Directory 14, the CLI header, sits at 152 + 96 + 112 = 360, or at 152 + 112
					// + 112 = 376 for PE32+.
					h2Mg7yCHUvF8X6Sm7R(file, isPe32 ? 360L : 376L);
					uint cliHeaderRva = g5lvqdqlintjNYZG7C(reader);
					uint cliHeaderOffset = UcwNUJt4W1sxjkhUnA(cliHeaderRva, sectionCount, sectionTable, reader);
					// Offset 32 of the CLI header holds the strong-name signature RVA, then its
					// size.
					h2Mg7yCHUvF8X6Sm7R(file, cliHeaderOffset + 32u);
					uint signatureRva = g5lvqdqlintjNYZG7C(reader);
					uint signatureSize = g5lvqdqlintjNYZG7C(reader);
					long signatureStart = UcwNUJt4W1sxjkhUnA(signatureRva, sectionCount, sectionTable, reader);
					long signatureEnd = signatureStart + signatureSize;
					h2Mg7yCHUvF8X6Sm7R(file, afterHeaders);
					for (int section = 0; section < sectionCount; section++)
					{
						// Offset 16 of a section header is the raw size, followed by the raw data
						// pointer.
						h2Mg7yCHUvF8X6Sm7R(file, sectionTable + section * 40 + 16L);
						uint remaining = g5lvqdqlintjNYZG7C(reader);
						uint rawDataPointer = g5lvqdqlintjNYZG7C(reader);
						h2Mg7yCHUvF8X6Sm7R(file, rawDataPointer);
						// Hashes the section while skipping the signature range. For example, a
						// section spanning 0x200–0x1200 with a signature at 0x800–0x880 hashes
						// 0x600 bytes, skips 0x80, then hashes the remaining 0x980.
						while (remaining > 0u)
						{
							long position = GoCIxVDkO68UKCnoBB(file);
							if (position >= signatureEnd)
							{
								FtAvXPifRqmMNkNouJ(hashAlgorithm, file, remaining, buffer);
								break;
							}
							if (position >= signatureStart)
							{
								uint skip = (uint)(signatureEnd - position);
								if (skip >= remaining)
								{
									break;
								}
								remaining -= skip;
								h2Mg7yCHUvF8X6Sm7R(file, GoCIxVDkO68UKCnoBB(file) + skip);
							}
							else
							{
								uint chunk = (uint)QIIYvNB8d3iXIYx9ff(signatureStart - position, remaining);
								FtAvXPifRqmMNkNouJ(hashAlgorithm, file, chunk, buffer);
								remaining -= chunk;
							}
						}
					}
					// An empty final block completes the digest.
					OVYTUFLBn32qKdMKLX(hashAlgorithm, new byte[0], 0, 0);
					h2Mg7yCHUvF8X6Sm7R(file, signatureStart);
					byte[] signature = (byte[])pO96VCp8s91dutGS5e(reader, (int)signatureSize);
					g6GqEBPsdcLPUkHirD(signature);
					tampered = !nxWBfydJxIQ4C4jaOY(ntbTKSVcrF, q8FDOr4BJ6YjQwMn05(hashAlgorithm), hashOid, signature);
				}
				catch
				{
					tampered = true;
				}
			}
			// The message is the assembly name followed by " is tampered.".
			if (tampered)
			{
				throw new Exception((string)TqvHvx5q1pkcrYeeMi(ssvIWqFWF0HjGouyGe(RQOaUbrbdBREPxFaxD(UdTnVcvr659LZ3TRRI(typeof(dlLFmbU8fZgjw22Fes).TypeHandle).Assembly)), " is tampered."));
			}
		}
	}
}
