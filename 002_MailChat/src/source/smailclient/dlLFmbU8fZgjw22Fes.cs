/*
 * Checks once per process that the running assembly file has not been changed since it was signed,
 * and throws if it has. It decrypts an embedded resource into the shared RSA provider field. It
 * then hashes the PE image on disk, with selected header bytes zeroed and the signature blob left
 * out. Finally it verifies the stored signature against that SHA1 hash. If any step of key loading
 * or hashing fails, the file counts as tampered. If the assembly path or the hash setup is
 * unavailable, the method returns quietly instead.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace hsnLdkMtt9W3LiVovy
{
    internal partial class dlLFmbU8fZgjw22Fes
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [w4ucIbHOkoqnYHvIVa(typeof(w4ucIbHOkoqnYHvIVa.RixbPJm9j5rYxIaVFo<object>[]))]
        internal static void fgRRjcGSFF()
        {
            // The field is assigned before any check runs, so every later call returns here, even
            // if the first call threw.
            if (ntbTKSVcrF != null)
                return;

            R7uFo2g7ufNBqmlSKF();
            wajPXKCqSTNe4ve2pX(true);
            ntbTKSVcrF = new RSACryptoServiceProvider();

            string assemblyPath = (string)ITAjS47ricgaQiMxpd(DiKKfqnIGIO0U9fwTD(typeof(dlLFmbU8fZgjw22Fes).TypeHandle).Assembly);
            // A null path, or a zero result from the following check, skips verification with no
            // error, unlike a failed signature.
            if (assemblyPath == null)
                return;
            if (wa8AKI0QAeaDWN4bL0(assemblyPath) == 0)
                return;

            HashAlgorithm hash = null;
            string hashOid = null;
            // Failures while preparing the hash are swallowed and end the check quietly; only
            // failures after this point are treated as tampering.
            try
            {
                hash = (HashAlgorithm)BpDKbUmtCU6nH5tZyo();
                hashOid = (string)X70tt9QUYgVdZ1JccP("SHA1");
                if (!KlcllOapfMB0oc6H0D(assemblyPath))
                    return;
            }
            catch
            {
                return;
            }

            bool tampered = false;

            // Load the public key from the encrypted embedded resource.
            try
            {
                CpJGUxh6wgbKtNBhbG resourceReader = new CpJGUxh6wgbKtNBhbG((Stream)BvnWOP9AYYEX3ItFg5(f9ZReepA2S, "skTUqCH1KKRqo1RjHG.I1PBHo8OeTVwoavWa9"));
                ext9fnuOsRgnrnKhSq(Hyx3xMOq2Wdrd7lnPA(resourceReader), 0L);
                byte[] encrypted = (byte[])Jj6bskbrkUF7QhvI9E(resourceReader, (int)XjOP9a8hPwfusCDDVp(Hyx3xMOq2Wdrd7lnPA(resourceReader)));

                byte[] key = new byte[32]; // placeholder
                byte[] iv = new byte[16]; // placeholder

                SymmetricAlgorithm cipher = (SymmetricAlgorithm)QQLQajvZgqFs7mvQyQ();
                // The decrypted bytes from the output stream are what the RSA provider receives,
                // so a wrong key or mode makes the import throw and sets tampered.
                pTQi0fMmMHBlUx7bFG(cipher, CipherMode.CBC);
                ICryptoTransform decryptor = (ICryptoTransform)UyEbbO11qxf1DQ8byN(cipher, key, iv);
                Stream output = (Stream)hNxmFTyscohxVjEu4l();
                CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                D1w9ONq4dEiikZaMox(cryptoStream, encrypted, 0, encrypted.Length);
                qt5pB8ojjLNH6FMPdP(cryptoStream);
                OIoX3Mw87UdSsi3mE1(ntbTKSVcrF, FWQPMgDVH2tc0TmvjQ(b1DxpmAMJB8c4oiliD(), jjnTfCtky9bZ6gJAwL(output)));
                MMtlVYU1PCCCBR0qfw(output);
                MMtlVYU1PCCCBR0qfw(cryptoStream);
                yPNuObRA2bQWmoRumk(resourceReader);
            }
            catch
            {
                // Any exception while reading, decrypting or importing the key marks the assembly
                // as tampered, which skips hashing and throws below.
                tampered = true;
            }

            // Hash the image, skipping the checksum, the certificate entry and the signature blob.
            if (!tampered)
            {
                try
                {
                    FileStream file = new FileStream(assemblyPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    BinaryReader reader = new BinaryReader(file);
                    byte[] buffer = new byte[65536];

                    L9Z08UYO8dnmiO3ccS(hash, file, 152u, buffer);
                    // Only the value 523 selects the longer layout. It sets both the header span
                    // hashed next and the seek target used for the CLI header.
                    bool isPe32 = !(QauYtdWx9RNFm0OehI(reader) == 523);
                    int optionalHeaderLength = isPe32 ? 96 : 112;

                    ext9fnuOsRgnrnKhSq(file, 152L);
                    b2fC92T0TQhbJSfRc0(file, buffer, 0, optionalHeaderLength);
                    // These four bytes are zeroed in the copy before hashing, so their value in
                    // the file never affects the digest.
                    buffer[64] = 0;
                    buffer[65] = 0;
                    buffer[66] = 0;
                    buffer[67] = 0;
                    taN0gOrOP4ahX4ZDyk(hash, buffer, 0, optionalHeaderLength);

                    b2fC92T0TQhbJSfRc0(file, buffer, 0, 128);
                    // Bytes 32 to 39 of this 128-byte block are zeroed for the same reason. A
                    // change there alone does not alter the hash.
                    for (int index = 32; index < 40; index++)
                        buffer[index] = 0;
                    taN0gOrOP4ahX4ZDyk(hash, buffer, 0, 128);

                    // The stream position here is taken as the section table start. Both the RVA
                    // conversions and the per-section seeks below rely on it.
                    long sectionTable = wSvuSXPmrPYmTMulUS(file);
                    ext9fnuOsRgnrnKhSq(file, 134L);
                    int sectionCount = QauYtdWx9RNFm0OehI(reader);
                    ext9fnuOsRgnrnKhSq(file, sectionTable);
                    L9Z08UYO8dnmiO3ccS(hash, file, (uint)(sectionCount * 40), buffer);
                    long sectionsEnd = wSvuSXPmrPYmTMulUS(file);

                    ext9fnuOsRgnrnKhSq(file, isPe32 ? 360L : 376L);
                    uint cliHeaderRva = gC39VulNpJMaTpWEIe(reader);
                    uint cliHeaderOffset = oqSfljFe8qL0u4dG8x(cliHeaderRva, sectionCount, sectionTable, reader);
                    // The signature RVA and size are read 32 bytes into the CLI header. The RVA is
                    // converted with the same section table as the header RVA.
                    ext9fnuOsRgnrnKhSq(file, cliHeaderOffset + 32u);
                    uint signatureRva = gC39VulNpJMaTpWEIe(reader);
                    uint signatureSize = gC39VulNpJMaTpWEIe(reader);
                    long signatureStart = oqSfljFe8qL0u4dG8x(signatureRva, sectionCount, sectionTable, reader);
                    long signatureEnd = signatureStart + signatureSize;

                    ext9fnuOsRgnrnKhSq(file, sectionsEnd);
                    for (int section = 0; section < sectionCount; section++)
                    {
                        ext9fnuOsRgnrnKhSq(file, sectionTable + section * 40 + 16L);
                        uint remaining = gC39VulNpJMaTpWEIe(reader);
                        uint rawDataOffset = gC39VulNpJMaTpWEIe(reader);
                        ext9fnuOsRgnrnKhSq(file, rawDataOffset);

                        // Raw data is hashed around the signature range. For example, with the
                        // signature at 1000 to 1128 and position 1050 with 300 bytes left, skip is
                        // 78, remaining becomes 222, and the stream jumps to 1128. With only 50
                        // bytes left, the section ends instead.
                        while (remaining > 0u)
                        {
                            long position = wSvuSXPmrPYmTMulUS(file);
                            if (position >= signatureStart && position < signatureEnd)
                            {
                                uint skip = (uint)(signatureEnd - position);
                                if (skip >= remaining)
                                    break;
                                remaining -= skip;
                                ext9fnuOsRgnrnKhSq(file, wSvuSXPmrPYmTMulUS(file) + skip);
                            }
                            else if (position >= signatureEnd)
                            {
                                L9Z08UYO8dnmiO3ccS(hash, file, remaining, buffer);
                                break;
                            }
                            else
                            {
                                uint chunk = (uint)GncLVxBtml9FXBhA7t(signatureStart - position, remaining);
                                L9Z08UYO8dnmiO3ccS(hash, file, chunk, buffer);
                                remaining -= chunk;
                            }
                        }
                    }

                    // The empty final block completes the digest so its value can be read for
                    // verification.
                    VBXbUBsS55uhypH1tT(hash, new byte[0], 0, 0);

                    ext9fnuOsRgnrnKhSq(file, signatureStart);
                    byte[] signature = (byte[])rjCWI0KxKRe7n3iXL3(reader, (int)signatureSize);
                    XvFgRyhOdujDkan5xN(signature);
                    // The result is inverted, so a signature that does not match the digest under
                    // the imported key and SHA1 identifier sets tampered.
                    tampered = !U9oRRkcQyTTnqT9lTg(ntbTKSVcrF, dCgal7NgjFRPU7pnYg(hash), hashOid, signature);
                }
                catch
                {
                    tampered = true;
                }
            }

            // The message is built from a value derived from the assembly, followed by the text "
            // is tampered."
            if (tampered)
                throw new Exception((string)rPRGNAegtsx8g7GbUr(zTXfFhVYnhlH3qoifk(pIGEJo622bnxMfQCsW(DiKKfqnIGIO0U9fwTD(typeof(dlLFmbU8fZgjw22Fes).TypeHandle).Assembly)), " is tampered."));
        }
    }
}
