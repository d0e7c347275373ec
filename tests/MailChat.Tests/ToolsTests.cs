using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Aliyun.OSS;
using MailChat.Tests.Support;
using Newtonsoft.Json.Linq;
using Tools;
using Xunit;

namespace MailChat.Tests
{
    public class ToolsTests : IDisposable
    {
        private readonly ToolsHttpServer mServer = new ToolsHttpServer();
        private readonly string mTemp = Path.Combine(Path.GetTempPath(), "ToolsTests-" + Guid.NewGuid().ToString("N"));

        public ToolsTests()
        {
            Directory.CreateDirectory(mTemp);
        }

        public void Dispose()
        {
            mServer.Dispose();
            Directory.Delete(mTemp, true);
        }

        private static string ClosedPortUrl()
        {
            int port = LocalPorts.Free();
            return "http://127.0.0.1:" + port + "/";
        }

        private static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();

        [Fact]
        public void HttpHelperPostsFormFieldsAndReadsTheJsonAnswer()
        {
            JObject jo = HttpHelper.HttpRequestPost(mServer.Url("/echo"), new Dictionary<string, string> { ["user"] = "张三", ["skipped"] = null });

            Assert.Equal("POST", (string)jo["method"]);
            Assert.Equal("张三", (string)jo["fields"]["user"]);
            Assert.Null(jo["fields"]["skipped"]);
            Assert.Equal(0, JObject.Parse(HttpHelper.HttpPost(mServer.Url("/echo")))["status"]["code"].Value<int>());
        }

        [Fact]
        public void HttpHelperUploadsAFileWithItsFieldsAndFinishes()
        {
            string path = Path.Combine(mTemp, "上传.txt");
            File.WriteAllText(path, "upload 内容");

            JObject jo = HttpHelper.HttpRequest(mServer.Url("/echo"), ref path, new Dictionary<string, string> { ["id"] = "7" }, out HttpRequestOut hro);

            Assert.Equal("7", (string)jo["fields"]["id"]);
            Assert.Equal("上传.txt", (string)jo["files"]["file"]["filename"]);
            Assert.Equal("upload 内容", (string)jo["files"]["file"]["text"]);
            Assert.Equal(HttpRequestState.Finish, hro.State);
            Assert.Equal(100, hro.Progress);
        }

        [Fact]
        public void HttpHandleDownloadsFiles()
        {
            string got = Path.Combine(mTemp, "got.bin"), download = Path.Combine(mTemp, "download.bin");

            Assert.True(HttpHandle.GetFile(mServer.Url("/file"), got));
            Assert.True(HttpHandle.HttpDownload(mServer.Url("/file"), download));
            FileInfo emoticon = new HttpHelper().DownloadEmoticonFile(mServer.Url("/file"));

            Assert.Equal(mServer.FileBytes, File.ReadAllBytes(got));
            Assert.Equal(mServer.FileBytes, File.ReadAllBytes(download));
            Assert.Equal(mServer.FileBytes, File.ReadAllBytes(emoticon.FullName));
        }

        [Fact]
        public void HttpHandleReadsErrorBodiesAndReturnsNullWhenNoJsonOrNoServer()
        {
            HttpRequestOut hro = new HttpRequestOut();

            Assert.Equal(500, HttpHandle.PostJson(mServer.Url("/error"))["status"]["code"].Value<int>());
            Assert.Null(HttpHandle.PostJson(mServer.Url("/text")));
            Assert.Null(HttpHandle.PostString(ClosedPortUrl()));
            Assert.Null(HttpHandle.PostJson(ClosedPortUrl(), null, null, hro));
            Assert.Equal(HttpRequestState.Error, hro.State);
        }

        [Fact]
        public void HttpEncodeSendsFileFieldsAsUploadsAndUrlEncodesNonAscii()
        {
            string path = Path.Combine(mTemp, "field.txt");
            string picture = Path.Combine(mTemp, "picture.bin");
            File.WriteAllText(path, "field file");
            File.WriteAllBytes(picture, new byte[] { 0xFF, 0x00, 0xE9 });

            JObject jo = HttpHandle.PostJson(mServer.Url("/echo"), new Dictionary<string, string> { ["doc"] = "file://" + path, ["picture"] = "file://" + picture, ["id"] = "7" });

            Assert.Equal("field.txt", (string)jo["files"]["doc"]["filename"]);
            Assert.Equal("field file", (string)jo["files"]["doc"]["text"]);
            Assert.Equal(3, (int)jo["files"]["picture"]["length"]);
            Assert.Equal("7", (string)jo["fields"]["id"]);
            Assert.Null(jo["fields"]["doc"]);
            string collection = Encoding.UTF8.GetString(HttpEncode.CollectionToBytes(new NameValueCollection { { "doc", "file://" + path } }));
            Assert.Contains("filename=\"field.txt\"", collection);
            Assert.Contains("field file", collection);
            Assert.Equal("%E5%90%8D%20a%26b", HttpEncode.UrlEncode("名 a&b"));
        }

        private AliyunOSSUploadRequest UploadRequest(string key, string path, long length) => new AliyunOSSUploadRequest
        {
            Client = AliyunOSSHandle.UploadClient, BucketName = AliyunOSSHandle.BucketName, Key = key, Path = path,
            Length = length, PartSize = 256 * 1024, PartETags = new SafeList<PartETag>(),
        };

        private byte[] Download(string key, long length)
        {
            AliyunOSSDownloadRequest request = new AliyunOSSDownloadRequest
            {
                Client = AliyunOSSHandle.DownloadClient, BucketName = AliyunOSSHandle.BucketName, Key = key,
                Length = length, PartSize = 256 * 1024, PartStream = new SafeQueue<AliyunOSSDownloadPartStream>(),
            };
            AliyunOSSHandle.Download(request);
            return request.PartStream.OrderBy(p => p.PartIndex).SelectMany(p => ((MemoryStream)p.PartStream).ToArray()).ToArray();
        }

        [Fact]
        public void OssUploadsOneFileReadsItBackAndTellsWhatExists()
        {
            AliyunOSSHandle.InitClient("bucket", "id", "secret", Path.Combine(mTemp, "oss"), false);
            string path = Path.Combine(mTemp, "small.txt");
            File.WriteAllText(path, "small object");

            AliyunOSSHandle.Upload(UploadRequest("chat/small.txt", path, new FileInfo(path).Length));
            AliyunOSSHandle.UpdateObjectTime(AliyunOSSHandle.UploadClient, "chat/time");

            Assert.Equal(File.ReadAllBytes(path), Download("chat/small.txt", new FileInfo(path).Length));
            Assert.True(AliyunOSSHandle.CheckObjectExists(AliyunOSSHandle.DownloadClient, "chat/small.txt"));
            Assert.True(AliyunOSSHandle.CheckObjectExists(AliyunOSSHandle.DownloadClient, "chat/time"));
            Assert.False(AliyunOSSHandle.CheckObjectExists(AliyunOSSHandle.DownloadClient, "chat/none"));
        }

        [Fact]
        public void OssMultipartUploadsAssembleTheirPartsInOrder()
        {
            AliyunOSSHandle.InitClient("bucket", "id", "secret", "file://" + Path.Combine(mTemp, "oss"), false, "file://" + Path.Combine(mTemp, "oss"), false);
            byte[] data = new byte[1300 * 1024];
            new Random(3).NextBytes(data);
            string path = Path.Combine(mTemp, "big.bin");
            File.WriteAllBytes(path, data);

            AliyunOSSUploadRequest byLock = UploadRequest("net/bylock.bin", path, data.Length);
            AliyunOSSHandle.UploadByLock(byLock, data);
            AliyunOSSUploadRequest fromFile = UploadRequest("net/fromfile.bin", path, data.Length);
            AliyunOSSHandle.MultithreadingUpload(fromFile);

            Assert.Equal(6, byLock.PartETags.Count);
            Assert.NotNull(fromFile.UploadId);
            Assert.Equal(data, Download("net/bylock.bin", data.Length));
            Assert.Equal(data, Download("net/fromfile.bin", data.Length));
        }

        [Fact]
        public void AppIniWritesSettingsAndReadsThemBackWithDefaults()
        {
            string key = "Key" + Guid.NewGuid().ToString("N");

            AppIni.SetString(key, "值");
            AppIni.SetInt("Other", key, 42);
            AppIni.SetBool(key + "b", true);
            AppIni.SetDouble(key + "d", 2.5);

            Assert.Equal("值", AppIni.GetString(key));
            Assert.Equal(42, AppIni.GetInt("Other", key, 0));
            Assert.Equal(0, AppIni.GetInt(key + "missing"));
            Assert.Equal(-1, AppIni.GetInt(key, -1));
            Assert.True(AppIni.GetBool(key + "b"));
            Assert.Equal(2.5, AppIni.GetDouble(key + "d"));
            Assert.Equal("fallback", AppIni.GetString("Other", key + "missing", "fallback"));
        }

        [Fact]
        public void AppLangReadsTheChosenLanguageFile()
        {
            Directory.CreateDirectory(FileHandle.LangDirectory);
            File.WriteAllText(Path.Combine(FileHandle.LangDirectory, "xx-TEST.json"), "{\"Hello\":\"你好\"}");

            AppLang.LangName = "xx-TEST";

            Assert.Equal("你好", AppLang.GetString("Hello"));
            Assert.Equal("Missing", AppLang.GetString("Missing"));
            Assert.Equal("xx-TEST", AppIni.GetString("Language"));
        }

        [Fact]
        public void AppLogWritesEncodedLinesThatLogDecodeRestores()
        {
            string marker = "marker " + Guid.NewGuid();
            string file = Path.Combine(FileHandle.LogsDirectory, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            string decoded = Path.Combine(mTemp, "decoded.log");

            AppLog.Log("Test", "ToolsTests.Log", marker);
            AppLog.Exception("Test", "ToolsTests.Exception", new InvalidOperationException("broken " + marker));
            LogDecode.Decode(file, decoded);

            Assert.DoesNotContain(marker, File.ReadAllText(file));
            Assert.Contains("[Test] ToolsTests.Log: " + marker, File.ReadAllText(decoded));
            Assert.Contains("InvalidOperationException: broken " + marker, File.ReadAllText(decoded));
        }

        [Fact]
        public void JsonHandleReadsTypedValuesAndFallsBackToDefaults()
        {
            string json = "{\"name\":\"mc\",\"count\":\"12\",\"big\":9000000000,\"rate\":1.5,\"on\":true,\"obj\":{\"a\":1},\"list\":[1,2],\"nil\":null}";

            Assert.Equal("mc", JsonHandle.GetString(json, "name"));
            Assert.Equal(12, JsonHandle.GetInt(json, "count"));
            Assert.Equal(9000000000L, JsonHandle.GetLong(json, "big"));
            Assert.Equal(1.5, JsonHandle.GetDouble(json, "rate"));
            Assert.True(JsonHandle.GetBool(json, "on"));
            Assert.Equal(1, JsonHandle.GetJObject(json, "obj").GetInt("a"));
            Assert.Equal(2, JsonHandle.GetJArray(json, "list").Count);
            Assert.Equal(-1, JsonHandle.GetInt(json, "name", -1));
            Assert.Equal("d", JsonHandle.GetString(json, "nil", "d"));
            Assert.Equal("2020-01-02T03:04:05", JsonHandle.GetString("{\"time\":\"2020-01-02T03:04:05\"}", "time"));
            Assert.Null(JsonHandle.GetJObject(json, "list"));
            Assert.False(JsonHandle.TryGetInt("not json", "count", out _));
            Assert.False(JsonHandle.TryParse("[1]", out _));
        }

        [Fact]
        public void JObjectExtendFindsStringsVersionsAndProperties()
        {
            JObject jo = JObject.Parse("{\"domains\":[\"Mail.Example\",1],\"versions\":[\"1.2.0\",\"bad\"],\"nil\":null}");

            Assert.True(jo.GetJArray("domains").ExistString("mail.example", StringComparison.OrdinalIgnoreCase));
            Assert.False(jo.GetJArray("domains").ExistString("mail.example", StringComparison.Ordinal));
            Assert.True(jo.GetJArray("versions").ExistVersion(new Version(1, 2, 0)));
            Assert.False(jo.GetJArray("versions").ExistVersion(new Version(1, 3)));
            Assert.True(jo.ExistProperty("nil"));
            Assert.False(jo.ExistProperty("none"));
        }

        [Fact]
        public void VersionAndEnumParseOnlyValidText()
        {
            Assert.Equal(new Version(3, 0, 1), VersionHandle.Parse(" 3.0.1 "));
            Assert.Null(VersionHandle.Parse("v3"));
            Assert.False(VersionHandle.TryParse(null, out _));
            Assert.True(EnumHandle.TryParse("AudioMailDialIn", out CallType callType));
            Assert.Equal(CallType.AudioMailDialIn, callType);
            Assert.False(EnumHandle.TryParse("Video", out CallType _));
        }

        [Fact]
        public void HmacMatchesTheRfcVectors()
        {
            byte[] data = Encoding.UTF8.GetBytes("what do ya want for nothing?");

            Assert.Equal("effcdf6ae5eb2fa2d27416d5f184df9c259a7c79", Hex(HmacSha1Handle.EncryptReturnBytes(data, "Jefe")));
            Assert.Equal("7/zfauXrL6LSdBbV8YTfnCWafHk=", HmacSha1Handle.Encrypt("what do ya want for nothing?", "Jefe"));
            Assert.Equal("5bdcc146bf60754e6a042426089575c75a003f089d2739839dec58b964ec3843", Hex(HmacSha1Handle.EncryptSha256ReturnBytes(data, "Jefe")));
            Assert.Equal("W9zBRr9gdU5qBCQmCJV1x1oAPwidJzmDnexYuWTsOEM=", HmacSha1Handle.EncryptSha256(data, "Jefe"));
        }

        [Fact]
        public void BytesConvertBothWays()
        {
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, ByteHandle.IntToArByte(0x01020304));
            Assert.Equal(new byte[] { 1, 2 }, ByteHandle.IntToArByte(258, 2));
            Assert.Equal(258L, ByteHandle.ArByteToLong(new byte[] { 1, 2 }));
            Assert.Equal(-5L, ByteHandle.BytesToLong(ByteHandle.LongToArByte(-5L)));
            Assert.Equal(new byte[] { 2, 3 }, new byte[] { 1, 2, 3, 4 }.SubArByte(1, 2));
            Assert.Equal(new byte[] { 0xE4, 0xB8, 0xAD }, ByteHandle.CharToArByte('中'));
            Assert.Equal(new byte[] { 1, 2, 3 }, BytesHandle.ConcatBytes(new byte[] { 1 }, new byte[0], new byte[] { 2, 3 }));
        }

        [Fact]
        public void ExceptionHandleRejectsNullsAndAbsorbsNullReferences()
        {
            string none = null;

            Assert.Throws<ArgumentNullException>(() => ExceptionHandle.ArgumentNull("a", none));
            ExceptionHandle.ArgumentNull("a", 1);
            Assert.Equal(0, ExceptionHandle.NullObjectReturnProperty(() => none.Length));
            Assert.Equal(2, ExceptionHandle.NullObjectReturnProperty(() => "ab".Length));
        }

        [Fact]
        public void WebHandleChecksTheIcpFilingOfAPage()
        {
            Assert.True(WebHandle.CheckBeiAn(mServer.Address + "/beian"));
            Assert.False(WebHandle.CheckBeiAn(mServer.Address + "/text"));
        }

        [Fact]
        public void WebSvcCallerSendsSoapCallsAndReportsFailures()
        {
            XmlDocument doc = WebSvcCaller.QuerySoapWebService(mServer.Url("/svc/WebService.asmx"), "GetUser", new Hashtable { ["id"] = 7, ["active"] = true });
            XmlDocument got = WebSvcCaller.QueryGetWebService(mServer.Url("/svc/WebService.asmx"), "GetUser", new Hashtable { ["id"] = 7 });
            XmlDocument failed = WebSvcCaller.QuerySoapWebService(ClosedPortUrl() + "svc/WebService.asmx", "GetUser", new Hashtable { ["id"] = 7 });

            XmlElement msg = (XmlElement)doc.SelectSingleNode("MSG");
            JObject received = JObject.Parse(msg.InnerText);
            Assert.Equal("GetUser", msg.GetAttribute("method"));
            Assert.Equal(mServer.Address + "/svc/GetUser", (string)received["SOAPAction"]);
            Assert.Equal("7", (string)received["id"]);
            Assert.Equal("true", (string)received["active"]);
            Assert.Equal("", ((XmlElement)got.SelectSingleNode("MSG")).GetAttribute("rvcode"));
            Assert.NotEmpty(((XmlElement)failed.SelectSingleNode("MSG")).GetAttribute("rvcode"));
        }
    }
}
