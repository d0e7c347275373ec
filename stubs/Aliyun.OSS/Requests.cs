// Replacement of the Aliyun OSS SDK's request, result and settings types (Aliyun.OSS, Aliyun.OSS.Common):
// only the members MailChat calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace Aliyun.OSS
{
    public class ClientConfiguration
    {
        public int ConnectionTimeout { get; set; }

        public bool IsCname { get; set; }
    }

    public class ObjectMetadata
    {
        public string CacheControl { get; set; }

        public string ContentDisposition { get; set; }

        public string ContentType { get; set; }
    }

    public class PutObjectRequest
    {
        public PutObjectRequest(string bucketName, string key, Stream content)
        {
            BucketName = bucketName;
            Key = key;
            Content = content;
        }

        public string BucketName { get; }

        public string Key { get; }

        public Stream Content { get; }

        public ObjectMetadata Metadata { get; set; }
    }

    public class PutObjectResult
    {
    }

    public class GetObjectRequest
    {
        public GetObjectRequest(string bucketName, string key)
        {
            BucketName = bucketName;
            Key = key;
        }

        public string BucketName { get; }

        public string Key { get; }
    }

    public class OssObject
    {
        public long ContentLength { get; set; }

        public Stream Content { get; set; }
    }

    public class InitiateMultipartUploadRequest
    {
        public InitiateMultipartUploadRequest(string bucketName, string key)
        {
            BucketName = bucketName;
            Key = key;
        }

        public string BucketName { get; }

        public string Key { get; }
    }

    public class InitiateMultipartUploadResult
    {
        public string UploadId { get; set; }
    }

    public class UploadPartRequest
    {
        public UploadPartRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        public string BucketName { get; }

        public string Key { get; }

        public string UploadId { get; }

        public Stream InputStream { get; set; }

        public int PartNumber { get; set; }

        public long PartSize { get; set; }
    }

    public class UploadPartResult
    {
        public PartETag PartETag { get; set; }
    }

    public class PartETag
    {
        public PartETag(int partNumber, string eTag)
        {
            PartNumber = partNumber;
            ETag = eTag;
        }

        public int PartNumber { get; }

        public string ETag { get; }
    }

    public class CompleteMultipartUploadRequest
    {
        public CompleteMultipartUploadRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        public string BucketName { get; }

        public string Key { get; }

        public string UploadId { get; }

        public IList<PartETag> PartETags { get; private set; } = new List<PartETag>();

        public CompleteMultipartUploadRequest WithPartETags(List<PartETag> partETags)
        {
            PartETags = partETags;
            return this;
        }
    }

    public class CompleteMultipartUploadResult
    {
    }
}

namespace Aliyun.OSS.Common
{
    public class OssException : Exception
    {
        public OssException(string message) : base(message)
        {
        }
    }
}
