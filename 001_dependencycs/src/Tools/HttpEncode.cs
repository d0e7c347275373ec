/*
 * Builds multipart/form-data request bodies and percent-encodes strings. Every body built here
 * uses the one boundary fixed when the class is first used, so callers must put that same Boundary
 * value in the Content-Type header. The dictionary and NameValueCollection builders gather header
 * text in a StringBuilder. For each file part, AppendFileContent flushes that text and then the
 * raw file bytes into a MemoryStream before building continues, and the closing boundary is
 * written last. UrlEncode turns a string into bytes, escapes each byte IsSafeChar rejects as %XX
 * through EncodeBytes, and turns the result back into a string.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace Tools
{
	public static class HttpEncode
	{
		/// <summary>
		/// Set only by the static constructor, so every body and header produced in the process
		/// shares the same value.
		/// </summary>
		private static string _boundary;
		public static string Boundary
		{
			get { return _boundary; }
		}

		static HttpEncode()
		{
			// The boundary is the fixed prefix followed by the tick count of DateTimeHandle.Now in
			// lowercase hex; for example, 255 ticks would give the suffix ff.
			_boundary = "----WebKitFormBoundary" + DateTimeHandle.Now.Ticks.ToString("x");
		}

		public static string GetRequestString(Dictionary<String, String> dicStringString)
		{
			// The bytes from GetRequestData are decoded as UTF-8, so file contents that are not
			// valid UTF-8 come back with replacement characters.
			return Encoding.UTF8.GetString(GetRequestData(dicStringString));
		}

		/// <summary>
		/// Each non-null entry becomes one part, in the dictionary's enumeration order, and entries
		/// with null values are skipped entirely. For {"a":"1"} the result is --B, CRLF, the
		/// Content-Disposition line for name a, a blank line, 1, CRLF, then --B--, where B is
		/// Boundary. A null or empty dictionary yields only the closing line.
		/// </summary>
		public static byte[] GetRequestData(Dictionary<String, String> dicStringString)
		{
			StringBuilder sbRequest;
			byte[] biReturn;
			MemoryStream msRequest;

			sbRequest = new StringBuilder();
			msRequest = new MemoryStream();
			if (dicStringString != null)
			{
				foreach (String strKey in dicStringString.Keys)
				{
					if (dicStringString[strKey] == null)
					{
						continue;
					}
					else if (dicStringString[strKey].ToLower().StartsWith(@"file://") == true)
					{
						sbRequest.Append(@"--").Append(_boundary).Append("\r\n");
						sbRequest.Append(@"Content-Disposition: form-data; name=""").Append(strKey).Append(@"""; filename=""").Append(Path.GetFileName(dicStringString[strKey].Substring(7))).Append(@"""").Append("\r\n");
						sbRequest.Append(@"Content-Type:application/octet-stream").Append("\r\n");
						sbRequest.Append("\r\n");
						// After this call the builder holds only the CRLF that ends the file part,
						// and the stream holds everything up to the file's last byte.
						AppendFileContent(sbRequest, msRequest, dicStringString[strKey].Substring(7));
					}
					else
					{
						sbRequest.Append(@"--").Append(_boundary).Append("\r\n");
						sbRequest.Append(@"Content-Disposition: form-data; name=""").Append(strKey).Append(@"""").Append("\r\n");
						sbRequest.Append("\r\n");
						sbRequest.Append(dicStringString[strKey]);
						sbRequest.Append("\r\n");
					}
				}
			}
			// The closing boundary and any text still in the builder are appended after whatever
			// AppendFileContent already wrote to the stream, which keeps the parts in order.
			sbRequest.Append(@"--").Append(_boundary).Append(@"--");
			biReturn = UnicodeHandle.UnicodeToUtf8(sbRequest.ToString());
			msRequest.Write(biReturn, 0, biReturn.Length);
			return msRequest.ToArray();
		}

		public static byte[] GetRequestData(String strFilePath)
		{
			return GetRequestData(null, strFilePath);
		}

		/// <summary>
		/// Builds one text part per non-null parameter, each labelled text/plain;charset=utf-8,
		/// then a single file part always named file whose filename comes from strFilePath. Any
		/// exception, such as a missing or unreadable file, is swallowed and null is returned, so
		/// callers must check for null.
		/// </summary>
		public static byte[] GetRequestData(Dictionary<String, String> dicParameters, String strFilePath)
		{
			try
			{
				String strBoundary;
				byte[] biReturn;
				MemoryStream msFile;
				int inLoop;
				StringBuilder sbRequest;

				strBoundary = "--" + _boundary + "\r\n";
				sbRequest = new StringBuilder();
				if (dicParameters != null)
				{
					foreach (String strKey in dicParameters.Keys)
					{
						if (dicParameters[strKey] == null)
						{
							continue;
						}
						sbRequest.Append(strBoundary);
						sbRequest.Append(@"Content-Disposition: form-data; name=""" + strKey + @"""" + "\r\n");
						sbRequest.Append(@"Content-Type:text/plain;charset=utf-8" + "\r\n");
						sbRequest.Append("\r\n");
						sbRequest.Append(dicParameters[strKey] + "\r\n");
					}
				}
				sbRequest.Append(strBoundary);
				sbRequest.Append(@"Content-Disposition: form-data; name=""file""; filename=""" + Path.GetFileName(strFilePath) + @"""" + "\r\n");
				sbRequest.Append(@"Content-Type:application/octet-stream" + "\r\n");
				sbRequest.Append("\r\n");
				biReturn = UnicodeHandle.UnicodeToUtf8(sbRequest.ToString());
				msFile = new MemoryStream();
				msFile.Write(biReturn, 0, biReturn.Length);
				using (FileStream fs = new FileStream(strFilePath, FileMode.Open, FileAccess.Read))
				{
					// The buffer holds at most 1024 bytes and shrinks to the file length for
					// smaller files; an empty file gives a zero-length buffer, Read returns 0 and
					// nothing is copied.
					byte[] buffer = new byte[1024 >= ((int)fs.Length) ? ((int)fs.Length) : 1024];
					int bytesRead = 0;
					while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) != 0) msFile.Write(buffer, 0, bytesRead);
				}

				// The builder is reused for the tail: a CRLF that ends the file content, then the
				// closing boundary.
				sbRequest.Clear();
				sbRequest.Append("\r\n");
				sbRequest.Append(@"--" + _boundary + @"--");
				biReturn = UnicodeHandle.UnicodeToUtf8(sbRequest.ToString());
				msFile.Write(biReturn, 0, biReturn.Length);
				msFile.Close();
				return msFile.ToArray();
			}
			catch (Exception EX)
			{
				return null;
			}
		}

		/// <summary>
		/// Same layout as the dictionary overload, but it walks the collection by index and returns
		/// null for a null collection. The positional indexer returns all values stored under a key
		/// joined with commas, so a key added twice yields one part with a comma-separated value.
		/// </summary>
		public static byte[] CollectionToBytes(NameValueCollection dict)
		{
			if (dict == null)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			MemoryStream msRequest = new MemoryStream();
			for (int i = 0; i < dict.AllKeys.Length; ++i)
			{
				sb.Append(@"--").Append(_boundary).Append("\r\n");
				if (dict[i] == null)
				{
					continue;
				}
				else if (dict[i].ToLower().StartsWith(@"file://") == true)
				{
					sb.Append(@"Content-Disposition: form-data; name=""").Append(dict.AllKeys[i]).Append(@"""; filename=""").Append(Path.GetFileName(dict[i].Substring(7))).Append(@"""").Append("\r\n");
					sb.Append(@"Content-Type: application/octet-stream").Append("\r\n");
					sb.Append("\r\n");
					AppendFileContent(sb, msRequest, dict[i].Substring(7));
				}
				else
				{
					sb.Append(@"Content-Disposition: form-data; name=""").Append(dict.AllKeys[i]).Append(@"""").Append("\r\n");
					sb.Append("\r\n");
					sb.Append(dict[i]);
					sb.Append("\r\n");
				}
			}
			sb.Append(@"--").Append(_boundary).Append(@"--");
			byte[] biReturn = UnicodeHandle.UnicodeToUtf8(sb.ToString());
			msRequest.Write(biReturn, 0, biReturn.Length);
			return msRequest.ToArray();
		}

		/// <summary>
		/// 文件部分：已写好的头与文件内容写入 msRequest，sbRequest 从内容后的换行接着写
		/// </summary>
		private static void AppendFileContent(StringBuilder sbRequest, MemoryStream msRequest, String strFilePath)
		{
			byte[] biContent;

			// The whole file is read into memory in one call, so body size grows with file size;
			// the builder is cleared after the flush so its header text is not written a second
			// time.
			biContent = UnicodeHandle.UnicodeToUtf8(sbRequest.ToString());
			msRequest.Write(biContent, 0, biContent.Length);
			biContent = File.ReadAllBytes(strFilePath);
			msRequest.Write(biContent, 0, biContent.Length);
			sbRequest.Clear();
			sbRequest.Append("\r\n");
		}

		/// <summary>
		/// Writes three output bytes per input byte in the range [start, end): 37 (the percent
		/// sign), then the high and low hex digits in the chosen case; byte 0x3D with upperCase
		/// true becomes %3D.
		/// </summary>
		private static byte[] EncodeBytes(byte[] bytes, int start, int end, bool upperCase)
		{
			byte[] array = new byte[(end - start) * 3];
			String strHex;

			strHex = upperCase ? "0123456789ABCDEF" : "0123456789abcdef";
			for (int i = 0; i < end - start; i++)
			{
				byte b = bytes[start + i];
				array[3 * i] = 37;
				array[3 * i + 1] = (byte) strHex[b >> 4];
				array[3 * i + 2] = (byte) strHex[b & 15];
			}
			return array;
		}

		/// <summary>
		/// Returns an empty array when str is empty or only whitespace. Otherwise it walks the
		/// encoded bytes: a byte that IsSafeChar accepts is copied as it is, and any other byte
		/// starts a run of e.GetByteCount("T") bytes that are escaped together. With UTF-8 that
		/// count is 1, so "a b" becomes a%20b and é becomes %C3%A9.
		/// </summary>
		private static byte[] EncodeString(string str, Encoding e)
		{
			int i;
			List<byte> biEncode;
			byte[] biText;

			if (String.IsNullOrEmpty(str.Trim()))
			{
				return new byte[0];
			}
			biText = e.GetBytes(str);
			biEncode = new List<byte>();
			for (i = 0; i < biText.Length; )
			{
				if (IsSafeChar((char) biText[i]) == false)
				{
					biEncode.AddRange(EncodeBytes(biText, i, i + e.GetByteCount("T"), true));
					i += e.GetByteCount("T");
				}
				else
				{
					biEncode.Add(biText[i]);
					++i;
				}
			}
			return biEncode.ToArray();
		}

		public static string UrlEncode(String str)
		{
			return UrlEncode(str, Encoding.UTF8);
		}

		public static string UrlEncode(String str, Encoding e)
		{
			// The escaped bytes are turned back into a string with the same encoding e that
			// produced them; the one-argument overload uses UTF-8.
			return e.GetString(EncodeString(str, e));
		}

		/// <summary>
		/// Maps the ASCII code of newline, carriage return, space and most printable characters to
		/// that char; any other code, including tab and the codes of '"', '#', '[', '\\', ']', '^'
		/// and '`', returns '\0'.
		/// </summary>
		private static char CodeToChar(int a)
		{
			switch (a)
			{
				case 10:
					return '\n';
				case 13:
					return '\r';
				case 0x20:
					return ' ';
				case 0x21:
					return '!';
				case 0x24:
					return '$';
				case 0x25:
					return '%';
				case 0x26:
					return '&';
				case 0x27:
					return '\'';
				case 0x28:
					return '(';
				case 0x29:
					return ')';
				case 0x2a:
					return '*';
				case 0x2b:
					return '+';
				case 0x2c:
					return ',';
				case 0x2d:
					return '-';
				case 0x2e:
					return '.';
				case 0x2f:
					return '/';
				case 0x30:
					return '0';
				case 0x31:
					return '1';
				case 50:
					return '2';
				case 0x33:
					return '3';
				case 0x34:
					return '4';
				case 0x35:
					return '5';
				case 0x36:
					return '6';
				case 0x37:
					return '7';
				case 0x38:
					return '8';
				case 0x39:
					return '9';
				case 0x3a:
					return ':';
				case 0x3b:
					return ';';
				case 60:
					return '<';
				case 0x3d:
					return '=';
				case 0x3e:
					return '>';
				case 0x3f:
					return '?';
				case 0x40:
					return '@';
				case 0x41:
					return 'A';
				case 0x42:
					return 'B';
				case 0x43:
					return 'C';
				case 0x44:
					return 'D';
				case 0x45:
					return 'E';
				case 70:
					return 'F';
				case 0x47:
					return 'G';
				case 0x48:
					return 'H';
				case 0x49:
					return 'I';
				case 0x4a:
					return 'J';
				case 0x4b:
					return 'K';
				case 0x4c:
					return 'L';
				case 0x4d:
					return 'M';
				case 0x4e:
					return 'N';
				case 0x4f:
					return 'O';
				case 80:
					return 'P';
				case 0x51:
					return 'Q';
				case 0x52:
					return 'R';
				case 0x53:
					return 'S';
				case 0x54:
					return 'T';
				case 0x55:
					return 'U';
				case 0x56:
					return 'V';
				case 0x57:
					return 'W';
				case 0x58:
					return 'X';
				case 0x59:
					return 'Y';
				case 90:
					return 'Z';
				case 0x5f:
					return '_';
				case 0x61:
					return 'a';
				case 0x62:
					return 'b';
				case 0x63:
					return 'c';
				case 100:
					return 'd';
				case 0x65:
					return 'e';
				case 0x66:
					return 'f';
				case 0x67:
					return 'g';
				case 0x68:
					return 'h';
				case 0x69:
					return 'i';
				case 0x6a:
					return 'j';
				case 0x6b:
					return 'k';
				case 0x6c:
					return 'l';
				case 0x6d:
					return 'm';
				case 110:
					return 'n';
				case 0x6f:
					return 'o';
				case 0x70:
					return 'p';
				case 0x71:
					return 'q';
				case 0x72:
					return 'r';
				case 0x73:
					return 's';
				case 0x74:
					return 't';
				case 0x75:
					return 'u';
				case 0x76:
					return 'v';
				case 0x77:
					return 'w';
				case 120:
					return 'x';
				case 0x79:
					return 'y';
				case 0x7a:
					return 'z';
				case 0x7b:
					return '{';
				case 0x7c:
					return '|';
				case 0x7d:
					return '}';
				case 0x7e:
					return '~';
			}
			return '\0';
		}

		private static bool IsSafeChar(char a)
		{
			// A char is safe when it is a tab, or lies from '!' to '~' and is not one of & = + %
			// #, so space, control characters and bytes of 0x80 and above are escaped.
			return (a == 9) || ((a > ' ') && (a <= '~') && "&=+%#".IndexOf(a) < 0);
		}
	}
}
