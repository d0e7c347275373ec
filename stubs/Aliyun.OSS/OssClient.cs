// Replacement of the Aliyun OSS SDK's OssClient (Aliyun.OSS): only the members MailChat calls.
// Objects live as files under a local folder that the endpoint names: a file:// endpoint or a plain path is that
// folder; any other endpoint is the folder "Aliyun.OSS/<host>" in the temporary directory. Object <bucket>/<key> is
// the file <folder>/<bucket>/<key>; a multipart upload keeps its parts under <folder>/<bucket>/.uploads/<uploadId>/.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Aliyun.OSS.Common;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string mRoot;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, ClientConfiguration configuration)
        {
            Uri uri;
            if (Path.IsPathRooted(endpoint) && !endpoint.Contains("://"))
                mRoot = endpoint;
            else if (Uri.TryCreate(endpoint.Contains("://") ? endpoint : "http://" + endpoint, UriKind.Absolute, out uri))
                mRoot = uri.IsFile ? uri.LocalPath : Path.Combine(Path.GetTempPath(), "Aliyun.OSS", uri.Host);
            else
                throw new ArgumentException("invalid endpoint: " + endpoint);
        }

        private string ObjectPath(string bucketName, string key)
        {
            if (string.IsNullOrEmpty(bucketName) || string.IsNullOrEmpty(key))
                throw new OssException("bucket and key are required");
            return Path.Combine(mRoot, bucketName, key.TrimStart('/'));
        }

        private string UploadFolder(string bucketName, string uploadId)
        {
            string folder = Path.Combine(mRoot, bucketName, ".uploads", uploadId);
            if (!Directory.Exists(folder))
                throw new OssException("no such upload: " + uploadId);
            return folder;
        }

        private static string Write(string path, Stream content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + "." + Guid.NewGuid().ToString("N");
            using (FileStream file = File.Create(temp))
                content.CopyTo(file);
            if (File.Exists(path))
                File.Delete(path);
            File.Move(temp, path);
            using (MD5 md5 = MD5.Create())
            using (FileStream file = File.OpenRead(path))
                return BitConverter.ToString(md5.ComputeHash(file)).Replace("-", string.Empty);
        }

        /// <summary>
        /// 写入对象；请求的内容流在调用结束时关闭（同 SDK）
        /// </summary>
        public PutObjectResult PutObject(PutObjectRequest request)
        {
            using (request.Content)
                Write(ObjectPath(request.BucketName, request.Key), request.Content);
            return new PutObjectResult();
        }

        public ObjectMetadata GetObjectMetadata(string bucketName, string key)
        {
            string path = ObjectPath(bucketName, key);
            if (!File.Exists(path))
                throw new OssException("no such object: " + key);
            return new ObjectMetadata();
        }

        public OssObject GetObject(GetObjectRequest request)
        {
            string path = ObjectPath(request.BucketName, request.Key);
            if (!File.Exists(path))
                throw new OssException("no such object: " + request.Key);
            byte[] bytes = File.ReadAllBytes(path);
            return new OssObject { ContentLength = bytes.Length, Content = new MemoryStream(bytes) };
        }

        public InitiateMultipartUploadResult InitiateMultipartUpload(InitiateMultipartUploadRequest request)
        {
            ObjectPath(request.BucketName, request.Key);
            string uploadId = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(mRoot, request.BucketName, ".uploads", uploadId));
            return new InitiateMultipartUploadResult { UploadId = uploadId };
        }

        public UploadPartResult UploadPart(UploadPartRequest request)
        {
            string folder = UploadFolder(request.BucketName, request.UploadId);
            byte[] part = new byte[request.PartSize];
            int read = 0, count;
            while (read < part.Length && (count = request.InputStream.Read(part, read, part.Length - read)) > 0)
                read += count;
            string eTag = Write(Path.Combine(folder, request.PartNumber.ToString()), new MemoryStream(part, 0, read));
            return new UploadPartResult { PartETag = new PartETag(request.PartNumber, eTag) };
        }

        /// <summary>
        /// 按 PartNumber 顺序拼接各分片
        /// </summary>
        public CompleteMultipartUploadResult CompleteMultipartUpload(CompleteMultipartUploadRequest request)
        {
            string folder = UploadFolder(request.BucketName, request.UploadId);
            using (MemoryStream content = new MemoryStream())
            {
                foreach (int partNumber in request.PartETags.Select(p => p.PartNumber).Distinct().OrderBy(n => n))
                {
                    string part = Path.Combine(folder, partNumber.ToString());
                    if (!File.Exists(part))
                        throw new OssException("no such part: " + partNumber);
                    byte[] bytes = File.ReadAllBytes(part);
                    content.Write(bytes, 0, bytes.Length);
                }
                content.Position = 0;
                Write(ObjectPath(request.BucketName, request.Key), content);
                Directory.Delete(folder, true);
                return new CompleteMultipartUploadResult();
            }
        }
    }
}
