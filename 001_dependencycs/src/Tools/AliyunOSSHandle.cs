/*
 * Wraps Aliyun OSS clients as static state and moves files to and from buckets, either in single
 * requests or as multipart transfers. InitClient or InitRecrodClient must run first to fill the
 * static clients and bucket names. The transfer methods take client and bucket from the request
 * object, while CheckObjectExists and UpdateObjectTime use the static BucketName. Multipart paths
 * start an upload, queue one index per PartSize slice, let five Worker items drain the queue, wait
 * on a semaphore for all five, then complete with tags sorted by part number. Most remote calls
 * are retried once after SetCustomEpochTicks, and a second failure propagates.
 */
using System;
using System.Threading;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Linq;

using Tools;
using Aliyun.OSS;
using Aliyun.OSS.Common;

using System.Web;

namespace Tools
{
    #region 阿里云OSS操作统一类
    /// <summary>
    /// 阿里云OSS操作统一类
    /// </summary>
    public static class AliyunOSSHandle
    {
        /// <summary>
        /// Bucket used by CheckObjectExists and UpdateObjectTime; set by either InitClient
        /// overload, and empty until then.
        /// </summary>
        private static string _BucketName = string.Empty;
        /// <summary>
        /// Set only by InitRecrodClient.
        /// </summary>
        private static string _RecrodBucketName = string.Empty;

        /// <summary>
        /// Each Init call replaces these configurations together with the clients built from them;
        /// both InitClient overloads rebuild the upload and download pair.
        /// </summary>
        private static ClientConfiguration UploadClientConfiguration;
        private static ClientConfiguration DownloadClientConfiguration;
        private static ClientConfiguration RecrodClientConfiguration;

        /// <summary>
        /// Bucket名称
        /// </summary>
        public static string BucketName
        {
            get { return _BucketName; }
            set { _BucketName = value; }
        }
        /// <summary>
        /// 记录Bucket名称
        /// </summary>
        public static string RecrodBucketName
        {
            get { return _RecrodBucketName; }
            set { _RecrodBucketName = value; }
        }
        /// <summary>
        /// 上传客户端
        /// </summary>
        public static OssClient UploadClient { get; set; }
        /// <summary>
        /// 下载客户端
        /// </summary>
        public static OssClient DownloadClient { get; set; }
        /// <summary>
        /// 记录客户端
        /// </summary>
        public static OssClient RecrodClient { get; set; }

        /// <summary>
        /// 初始化客户端
        /// </summary>
        /// <param name="strBucketName">Bucket名称</param>
        /// <param name="strAccessKeyId">AccessKeyId</param>
        /// <param name="strAccessKeySecret">AccessKeySecret</param>
        /// <param name="strUploadDomain">上传Domain</param>
        /// <param name="blnUploadIsCname">上传Domain使用定制域名</param>
        /// <param name="strDownloadDomain">下载Domain</param>
        /// <param name="blnDownloadIsCname">下载Domain使用定制域名</param>
        public static void InitClient(string strBucketName, string strAccessKeyId, string strAccessKeySecret, string strUploadDomain, bool blnUploadIsCname, string strDownloadDomain, bool blnDownloadIsCname)
        {
            // 初始化Bucket名称
            BucketName = strBucketName;
            // 创建OssClient上传实例
            UploadClientConfiguration = new ClientConfiguration();
            // Upload and download configurations get the same connection timeout; only the Cname
            // flag differs between them.
            UploadClientConfiguration.ConnectionTimeout = 540000;
            UploadClientConfiguration.IsCname = blnUploadIsCname;

            // 创建OssClient下载实例
            DownloadClientConfiguration = new ClientConfiguration();
            DownloadClientConfiguration.ConnectionTimeout = 540000;
            DownloadClientConfiguration.IsCname = blnDownloadIsCname;

            // Both clients share the key pair and differ only in endpoint and Cname flag, so
            // uploads and downloads can go through separate domains.
            UploadClient = new OssClient(strUploadDomain, strAccessKeyId, strAccessKeySecret, UploadClientConfiguration);

            DownloadClient = new OssClient(strDownloadDomain, strAccessKeyId, strAccessKeySecret, DownloadClientConfiguration);
        }
        /// <summary>
        /// 初始客户端
        /// </summary>
        /// <param name="strDomain">域名</param>
        /// <param name="blnIsCname">是否定制域名</param>
        public static void InitClient(string strBucketName, string strAccessKeyId, string strAccessKeySecret, string strDomain, bool blnIsCname)
        {
            // Single-domain variant: both clients point at the same endpoint with the same Cname
            // flag but remain separate OssClient instances. Neither overload touches RecrodClient.
            BucketName = strBucketName;

            UploadClientConfiguration = new ClientConfiguration();
            UploadClientConfiguration.ConnectionTimeout = 540000;
            UploadClientConfiguration.IsCname = blnIsCname;

            DownloadClientConfiguration = new ClientConfiguration();
            DownloadClientConfiguration.ConnectionTimeout = 540000;
            DownloadClientConfiguration.IsCname = blnIsCname;

            UploadClient = new OssClient(strDomain, strAccessKeyId, strAccessKeySecret, UploadClientConfiguration);

            DownloadClient = new OssClient(strDomain, strAccessKeyId, strAccessKeySecret, DownloadClientConfiguration);
        }
        /// <summary>
        /// 初始客户端
        /// </summary>
        /// <param name="strDomain">域名</param>
        /// <param name="blnIsCname">是否定制域名</param>
        public static void InitRecrodClient(string strBucketName, string strAccessKeyId, string strAccessKeySecret, string strDomain, bool blnIsCname)
        {
            // Sets up only the third client and its bucket; UploadClient, DownloadClient and
            // BucketName are left as they are, so this can run before or after InitClient.
            RecrodBucketName = strBucketName;

            RecrodClientConfiguration = new ClientConfiguration();
            RecrodClientConfiguration.ConnectionTimeout = 540000;
            RecrodClientConfiguration.IsCname = blnIsCname;

            RecrodClient = new OssClient(strDomain, strAccessKeyId, strAccessKeySecret, RecrodClientConfiguration);
        }

        /// <summary>
        /// 设定自定义的Epoch偏移值，该方法解决的问题是理论上万年才循环(2^64 - 1) * 0.1微妙(ticks单位)
        /// </summary>
        public static void SetCustomEpochTicks()
        {
            // Builds the offset from the year, month and day of Epoch at midnight, dropping its
            // time of day, and stores it in IdHelper.CustomEpochOffset as ticks. Every retry path
            // below calls this before repeating the failed request.
            IdHelper.CustomEpochOffset = Convert.ToDateTime(Epoch.Year.ToString() + "-" + Epoch.Month + "-" + Epoch.Day + " 00:00:00").Ticks;
        }

        /// <summary>
        /// Passes straight through to Lock_MultithreadingUpload with the same request and bytes.
        /// </summary>
        public static void UploadByLock(AliyunOSSUploadRequest muprRequest, byte[] fsBytes)
        {
            object LockObject = new object();
            lock (LockObject)
            {
                Lock_MultithreadingUpload(muprRequest, fsBytes);
            }
        }

        /// <summary>
        /// Multipart upload of data already in memory. fsBytes must hold at least
        /// muprRequest.Length bytes, because each part is copied out of it at offset PartSize ×
        /// index. Completion waits for all five workers and for the tag count to reach the part
        /// count.
        /// </summary>
        public static void Lock_MultithreadingUpload(AliyunOSSUploadRequest muprRequest, byte[] fsBytes)
        {
            object LockObject = new object();
            lock (LockObject)
            {
                InitiateMultipartUploadResult result;
                try
                {
                    // Initiation is retried once after SetCustomEpochTicks; a second failure
                    // leaves this method before any part is sent.
                    result = muprRequest.Client.InitiateMultipartUpload(new InitiateMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key));
                }
                catch (Exception)
                {
                    SetCustomEpochTicks();
                    result = muprRequest.Client.InitiateMultipartUpload(new InitiateMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key));
                }
                finally
                {

                }

                try
                {
                    // The part total is the whole slices plus one for any remainder. For example,
                    // Length 10 MB with PartSize 4 MB gives PartCount 2 and a 2 MB remainder, so
                    // indexes 0, 1 and 2 are queued. PartSize must be nonzero, or the division
                    // throws into the catch below.
                    long PartCount = (int)(muprRequest.Length / muprRequest.PartSize);
                    SafeQueue<int> PartIndexs = new SafeQueue<int>();
                    Stopwatch stopWatch = new Stopwatch();

                    for (int i = 0; i < PartCount + (muprRequest.Length % muprRequest.PartSize == 0 ? 0 : 1); i++)
                    {
                        PartIndexs.EnqueueByLock(i);
                    }
                    // Starts at zero with room for five releases. Each worker releases once in its
                    // finally and the loop below takes five, so the main thread resumes only after
                    // every worker has left its loop.
                    Semaphore are = new Semaphore(0, 5);
                    for (int i = 0; i < 5; i++)
                    {
                        // Five workers share one index queue. Whichever worker dequeues an index
                        // owns that part, so no part is uploaded twice, and a worker that finishes
                        // early takes the next index.
                        Worker w = new Worker();
                        w.isPrivateWorkerThread = true;
                        w.Name = "OssUploadWorkerThread_private_" + i.ToString();
                        // The first argument is a label built from the request's LogId, the
                        // calling thread's id (taken here, not on the worker), the file name, a
                        // timestamp, the worker name and the call path, with null characters
                        // removed and \n turned into <br />. The lambda is the work itself; its
                        // parameter is not used.
                        w.AddWork(("RId=" + muprRequest.LogId + ";" + "Thread=" + Thread.CurrentThread.ManagedThreadId + ";" + "File=" + Path.GetFileName(muprRequest.Path)).Replace("\0", string.Empty).Replace("\n", "<br />").Replace("\r\n", "<br />")
                            + Environment.NewLine +
                            (DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.ffff") + " " + stopWatch.ElapsedMilliseconds + "ms" + " " + "[" + w.Name + "]" + " " + (StackTraceHelper.GetCallPath(1) + "\t" + StackTraceHelper.GetStackFrameFileLocation())).Replace("\0", string.Empty).Replace("\n", "<br />").Replace("\r\n", "<br />"),
                        true, s =>
                                {
                                    int partIndex;
                                    try
                                    {
                                        // Each worker keeps taking indexes until the queue reports
                                        // empty, then falls through to the finally.
                                        while (PartIndexs.TryDequeueByLock(out partIndex))
                                        {

                                            // The last part takes what is left. With the numbers
                                            // above, index 2 gets Min(4 MB, 10 MB − 8 MB) = 2 MB,
                                            // and every other index gets a full PartSize.
                                            long partSize = Math.Min(muprRequest.PartSize, muprRequest.Length - muprRequest.PartSize * partIndex);
                                            byte[] uploadBytes = new byte[partSize];
                                            // Offset and count are cast to int, so the copy
                                            // addresses fsBytes within int range.
                                            Buffer.BlockCopy(fsBytes, (int)(muprRequest.PartSize * partIndex), uploadBytes, 0, (int)partSize);
                                            // OSS part numbers start at 1, so index 0 becomes part
                                            // 1.
                                            UploadPartRequest partRequest = new UploadPartRequest(muprRequest.BucketName, muprRequest.Key, result.UploadId)
                                            {
                                                InputStream = new MemoryStream(uploadBytes),
                                                PartNumber = (partIndex + 1),
                                                PartSize = partSize,
                                            };
                                            PartETag partResponseETag;
                                            try
                                            {
                                                // A failed part is retried once after
                                                // SetCustomEpochTicks. If the retry also throws, the
                                                // exception leaves this worker's loop, the finally
                                                // still releases the semaphore, and the remaining
                                                // indexes stay for the other workers.
                                                partResponseETag = muprRequest.Client.UploadPart(partRequest).PartETag;
                                            }
                                            catch (Exception)
                                            {
                                                SetCustomEpochTicks();
                                                partResponseETag = muprRequest.Client.UploadPart(partRequest).PartETag;
                                            }
                                            finally
                                            {

                                            }
                                            // Tags are appended in the order parts finish, which
                                            // across workers is not part order.
                                            muprRequest.PartETags.AddByLock(partResponseETag);

                                            AliyunOSSUploadProgressChanged mupeArgs = new AliyunOSSUploadProgressChanged();
                                            mupeArgs.UploadId = result.UploadId;
                                            mupeArgs.PartETags = muprRequest.PartETags;
                                            // Percentage of parts done, e.g. 2 of 3 tags gives
                                            // 66.67. The count comes from the shared tag list, so
                                            // it includes tags added by every worker and any the
                                            // request already held.
                                            mupeArgs.Progress = Convert.ToDouble(muprRequest.PartETags.CountByLock()) / Convert.ToDouble(PartCount + (muprRequest.Length % muprRequest.PartSize == 0 ? 0 : 1)) * 100;
                                            // Raised on the worker thread that finished the part,
                                            // so handlers can run concurrently.
                                            muprRequest.OnUploadProgressChanged(mupeArgs);
                                        }
                                    }
                                    finally
                                    {
                                        are.Release();
                                    }
                                });
                    }

                    for (int i = 0; i < 5; i++)
                    {
                        // Blocks until each of the five workers has released once.
                        are.WaitOne();
                    }

                    int waitCount = 0;
                    // Waits for the tag count to reach the part total, spinning up to 1024 × 256 =
                    // 262144 rounds of SpinWait(256). It then throws TimeoutException, which the
                    // catch below receives.
                    while (muprRequest.PartETags.CountByLock() < (long)PartCount + (muprRequest.Length % muprRequest.PartSize == 0 ? 0 : 1))
                    {
                        if (waitCount++ >= 1024 * 256) throw new TimeoutException();
                        Thread.SpinWait(256);
                    }

                    // Tags are sorted by part number before completion because they were collected
                    // in finish order. UploadId is stored on the request only after completion
                    // returns.
                    muprRequest.Client.CompleteMultipartUpload(new CompleteMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key, result.UploadId).WithPartETags(muprRequest.PartETags.OrderBy(p => p.PartNumber).ToList()));
                    muprRequest.UploadId = result.UploadId;
                }
                catch (Exception)
                {
                    // Any failure in the block above, including a part that failed twice or the
                    // timeout, lands here. Completion is then tried once more with the tags
                    // collected so far, and an exception here propagates to the caller.
                    SetCustomEpochTicks();
                    muprRequest.Client.CompleteMultipartUpload(new CompleteMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key, result.UploadId).WithPartETags(muprRequest.PartETags.OrderBy(p => p.PartNumber).ToList()));
                    muprRequest.UploadId = result.UploadId;
                }
                finally
                {

                }
            }
        }

        /// <summary>
        /// Same multipart flow as Lock_MultithreadingUpload, but parts go one after another on the
        /// calling thread, with a trace entry written before each part. fsBytes must again hold at
        /// least Length bytes.
        /// </summary>
        public static void Lock_SinglethreadingUpload(AliyunOSSUploadRequest muprRequest, byte[] fsBytes)
        {
            object LockObject = new object();
            lock (LockObject)
            {
                InitiateMultipartUploadResult result;
                try
                {
                    result = muprRequest.Client.InitiateMultipartUpload(new InitiateMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key));
                }
                catch (Exception)
                {
                    SetCustomEpochTicks();
                    result = muprRequest.Client.InitiateMultipartUpload(new InitiateMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key));
                }
                finally
                {

                }

                try
                {
                    long PartCount = (int)(muprRequest.Length / muprRequest.PartSize);
                    Stopwatch stopWatch = new Stopwatch();

                    for (int i = 0; i < PartCount + (muprRequest.Length % muprRequest.PartSize == 0 ? 0 : 1); i++)
                    {
                        // Trace text is built like the worker labels (LogId, thread id, file name,
                        // timestamp and call path) with null characters removed.
                        LogService.Trace(("RId=" + muprRequest.LogId + ";" + "Thread=" + Thread.CurrentThread.ManagedThreadId + ";" + "File=" + Path.GetFileName(muprRequest.Path)).Replace("\0", string.Empty)
                            + Environment.NewLine
                            + (DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.ffff") + " " + stopWatch.ElapsedMilliseconds + "ms" + " " + (StackTraceHelper.GetCallPath(1) + "\t" + StackTraceHelper.GetStackFrameFileLocation())).Replace("\0", string.Empty), false);

                        int partIndex = i;
                        // Part size and offset follow the same rule as the threaded version. For
                        // Length 10 MB and PartSize 4 MB, the loop sends 4, 4 and 2 MB as parts 1
                        // to 3.
                        long partSize = Math.Min(muprRequest.PartSize, muprRequest.Length - muprRequest.PartSize * partIndex);
                        byte[] uploadBytes = new byte[partSize];
                        Buffer.BlockCopy(fsBytes, (int)(muprRequest.PartSize * partIndex), uploadBytes, 0, (int)partSize);
                        UploadPartRequest partRequest = new UploadPartRequest(muprRequest.BucketName, muprRequest.Key, result.UploadId)
                        {
                            InputStream = new MemoryStream(uploadBytes),
                            PartNumber = (partIndex + 1),
                            PartSize = partSize,
                        };

                        PartETag partResponseETag;
                        try
                        {
                            partResponseETag = muprRequest.Client.UploadPart(partRequest).PartETag;
                        }
                        catch (Exception)
                        {
                            SetCustomEpochTicks();
                            partResponseETag = muprRequest.Client.UploadPart(partRequest).PartETag;
                        }
                        finally
                        {

                        }
                        muprRequest.PartETags.AddByLock(partResponseETag);

                        AliyunOSSUploadProgressChanged mupeArgs = new AliyunOSSUploadProgressChanged();
                        mupeArgs.UploadId = result.UploadId;
                        mupeArgs.PartETags = muprRequest.PartETags;
                        // Progress is raised after each part and reaches 100 after the last one
                        // when the tag list started empty.
                        mupeArgs.Progress = Convert.ToDouble(muprRequest.PartETags.CountByLock()) / Convert.ToDouble(PartCount + (muprRequest.Length % muprRequest.PartSize == 0 ? 0 : 1)) * 100;
                        muprRequest.OnUploadProgressChanged(mupeArgs);
                    }

                    int waitCount = 0;
                    // Parts were added on this thread, so the count is normally reached when the
                    // loop ends. Otherwise the same 262144-round limit and TimeoutException apply.
                    while (muprRequest.PartETags.CountByLock() < (long)PartCount + (muprRequest.Length % muprRequest.PartSize == 0 ? 0 : 1))
                    {
                        if (waitCount++ >= 1024 * 256) throw new TimeoutException();
                        Thread.SpinWait(256);
                    }

                    muprRequest.Client.CompleteMultipartUpload(new CompleteMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key, result.UploadId).WithPartETags(muprRequest.PartETags.OrderBy(p => p.PartNumber).ToList()));
                    muprRequest.UploadId = result.UploadId;
                }
                catch (Exception)
                {
                    // Tries completion once more with whatever tags are collected; a second
                    // failure propagates.
                    SetCustomEpochTicks();
                    muprRequest.Client.CompleteMultipartUpload(new CompleteMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key, result.UploadId).WithPartETags(muprRequest.PartETags.OrderBy(p => p.PartNumber).ToList()));
                    muprRequest.UploadId = result.UploadId;
                }
                finally
                {

                }
            }
        }

        /// <summary>
        /// 上传
        /// </summary>
        public static void Upload(AliyunOSSUploadRequest muprRequest)
        {
            // Chooses by the caller-supplied Length, not the file's actual size. Above 1024 × 1024
            // × 1024 bytes (1 GiB) the file is sent in parts read from disk; at or below that it
            // goes in one PutObject.
            if (muprRequest.Length > 1024 * 1024 * 1024)
            {
                MultithreadingUpload(muprRequest);
            }
            else
            {
                SinglethreadingUpload(muprRequest);
            }
        }

        /// <summary>
        /// Uploads the file at muprRequest.Path in one request, with metadata that marks it as an
        /// attachment. On failure, the metadata and file stream are rebuilt and the request is sent
        /// once more after SetCustomEpochTicks.
        /// </summary>
        public static void SinglethreadingUpload(AliyunOSSUploadRequest muprRequest)
        {
            try
            {
                ObjectMetadata metaData = new ObjectMetadata();
                metaData.CacheControl = "no-cache, max-age=259200";
                metaData.CacheControl = "no-cache, max-age=604800";
                // The download file name is the key text after its last '/', e.g. key "a/b/c.zip"
                // gives "c.zip". A key with no '/' makes LastIndexOf return −1, so the whole key
                // is used.
                metaData.ContentDisposition = "attachment;filename=" + muprRequest.Key.Substring(muprRequest.Key.LastIndexOf("/") + 1);
                metaData.ContentType = "application/octet-stream";

                // The stream is disposed as soon as PutObject returns, so the file stays open only
                // for the request.
                using (FileStream fsUpload = File.OpenRead(muprRequest.Path))
                {
                    muprRequest.Client.PutObject(new PutObjectRequest(muprRequest.BucketName, muprRequest.Key, fsUpload)
                    {
                        Metadata = metaData
                    });
                }
            }
            catch (Exception)
            {
                SetCustomEpochTicks();

                ObjectMetadata metaData = new ObjectMetadata();
                metaData.CacheControl = "no-cache, max-age=259200";
                metaData.CacheControl = "no-cache, max-age=604800";
                metaData.ContentDisposition = "attachment;filename=" + muprRequest.Key.Substring(muprRequest.Key.LastIndexOf("/") + 1);
                metaData.ContentType = "application/octet-stream";

                using (FileStream fsUpload = File.OpenRead(muprRequest.Path))
                {
                    muprRequest.Client.PutObject(new PutObjectRequest(muprRequest.BucketName, muprRequest.Key, fsUpload)
                    {
                        Metadata = metaData
                    });
                }
            }
            finally
            {

            }
        }

        /// <summary>
        /// Multipart upload read from disk. Unlike the Lock_ variants it takes no byte array, and
        /// each worker reads only its own part from muprRequest.Path, so the whole file is never
        /// loaded. There is no spin-wait on the tag count before completion.
        /// </summary>
        public static void MultithreadingUpload(AliyunOSSUploadRequest muprRequest)
        {
            InitiateMultipartUploadResult result;
            try
            {
                result = muprRequest.Client.InitiateMultipartUpload(new InitiateMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key));
            }
            catch (Exception)
            {
                SetCustomEpochTicks();
                result = muprRequest.Client.InitiateMultipartUpload(new InitiateMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key));
            }
            finally
            {

            }

            try
            {


                long PartCount = (int)(muprRequest.Length / muprRequest.PartSize);
                SafeQueue<int> PartIndexs = new SafeQueue<int>();
                Stopwatch stopWatch = new Stopwatch();

                for (int i = 0; i < PartCount + (muprRequest.Length % muprRequest.PartSize == 0 ? 0 : 1); i++)
                {
                    PartIndexs.EnqueueByLock(i);
                }
                Semaphore are = new Semaphore(0, 5);
                for (int i = 0; i < 5; i++)
                {
                    Worker w = new Worker();
                    w.isPrivateWorkerThread = true;
                    w.Name = "OssUploadWorkerThread_private_" + i.ToString();
                    w.AddWork(("RId=" + muprRequest.LogId + ";" + "Thread=" + Thread.CurrentThread.ManagedThreadId + ";" + "File=" + Path.GetFileName(muprRequest.Path)).Replace("\0", string.Empty).Replace("\n", "<br />").Replace("\r\n", "<br />")
                        + Environment.NewLine +
                        (DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.ffff") + " " + stopWatch.ElapsedMilliseconds + "ms" + " " + "[" + w.Name + "]" + " " + (StackTraceHelper.GetCallPath(1) + "\t" + StackTraceHelper.GetStackFrameFileLocation())).Replace("\0", string.Empty).Replace("\n", "<br />").Replace("\r\n", "<br />"),
                    true, s =>
                    {
                        int partIndex;
                        try
                        {
                            while (PartIndexs.TryDequeueByLock(out partIndex))
                            {

                                long partSize = Math.Min(muprRequest.PartSize, muprRequest.Length - muprRequest.PartSize * partIndex);
                                byte[] uploadBytes = new byte[partSize];
                                // Each part opens its own read stream with FileShare.Read so the
                                // five workers can read the same file at once. Seeking to PartSize
                                // × index positions the read, and ReadFull fills exactly partSize
                                // bytes.
                                using (FileStream fsPart = new FileStream(muprRequest.Path, FileMode.Open, FileAccess.Read, FileShare.Read))
                                {
                                    fsPart.Seek(muprRequest.PartSize * partIndex, SeekOrigin.Begin);
                                    StreamUtils.ReadFull(fsPart, uploadBytes, 0, (int)partSize);
                                }
                                UploadPartRequest partRequest = new UploadPartRequest(muprRequest.BucketName, muprRequest.Key, result.UploadId)
                                {
                                    InputStream = new MemoryStream(uploadBytes),
                                    PartNumber = (partIndex + 1),
                                    PartSize = partSize,
                                };
                                PartETag partResponseETag;
                                try
                                {
                                    partResponseETag = muprRequest.Client.UploadPart(partRequest).PartETag;
                                }
                                catch (Exception)
                                {
                                    SetCustomEpochTicks();
                                    partResponseETag = muprRequest.Client.UploadPart(partRequest).PartETag;
                                }
                                finally
                                {

                                }
                                muprRequest.PartETags.AddByLock(partResponseETag);

                                AliyunOSSUploadProgressChanged mupeArgs = new AliyunOSSUploadProgressChanged();
                                mupeArgs.UploadId = result.UploadId;
                                mupeArgs.PartETags = muprRequest.PartETags;
                                mupeArgs.Progress = Convert.ToDouble(muprRequest.PartETags.CountByLock()) / Convert.ToDouble(PartCount + (muprRequest.Length % muprRequest.PartSize == 0 ? 0 : 1)) * 100;
                                muprRequest.OnUploadProgressChanged(mupeArgs);
                            }
                        }
                        finally
                        {
                            are.Release();
                        }
                    });
                }

                for (int i = 0; i < 5; i++)
                {
                    are.WaitOne();
                }

                // Completion follows directly once all five workers have released.
                muprRequest.Client.CompleteMultipartUpload(new CompleteMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key, result.UploadId).WithPartETags(muprRequest.PartETags.OrderBy(p => p.PartNumber).ToList()));
                muprRequest.UploadId = result.UploadId;
            }
            catch (Exception)
            {
                // Any failure above, including a part whose retry failed, leads to one more
                // completion attempt with the tags collected so far.
                SetCustomEpochTicks();
                muprRequest.Client.CompleteMultipartUpload(new CompleteMultipartUploadRequest(muprRequest.BucketName, muprRequest.Key, result.UploadId).WithPartETags(muprRequest.PartETags.OrderBy(p => p.PartNumber).ToList()));
                muprRequest.UploadId = result.UploadId;
            }
            finally
            {

            }
        }

        #region AliyunOSS文件操作
        /// <summary>
        /// 检查文件是否存在
        /// </summary>
        public static bool CheckObjectExists(OssClient client, string strKey)
        {
            // Existence is tested by fetching metadata from the static BucketName, not from the
            // request's bucket. Any exception, whether a missing key or a network error, is
            // reported as false.
            try
            {
                ObjectMetadata metaData = client.GetObjectMetadata(BucketName, strKey);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// 更新文件访问时间
        /// </summary>
        public static void UpdateObjectTime(OssClient client, string strKey)
        {
            // Overwrites the object at strKey in BucketName with the UTF-8 text of
            // ThumbnailService.SaveThumnailUnixTimestamp. The write itself refreshes the object's
            // last-modified time, and its previous content is replaced.
            SetCustomEpochTicks();
            ObjectMetadata metaData = new ObjectMetadata();
            metaData.CacheControl = "no-cache, max-age=259200";
            metaData.ContentType = "application/octet-stream";
            client.PutObject(new PutObjectRequest(BucketName, strKey, new MemoryStream(Encoding.UTF8.GetBytes(ThumbnailService.SaveThumnailUnixTimestamp.ToString())))
            {
                Metadata = metaData
            });
        }

        /// <summary>
        /// 下载
        /// </summary>
        public static void Download(AliyunOSSDownloadRequest mudrRequest)
        {
            // Chooses by the caller-supplied Length: above 1024 × 1024 bytes (1 MiB) the object is
            // handed over in parts, otherwise as one part.
            if (mudrRequest.Length > 1024 * 1024)
            {
                MultithreadingDownload(mudrRequest);
            }
            else
            {
                SinglethreadingDownload(mudrRequest);
            }
        }

        /// <summary>
        /// Reads the whole object into memory and enqueues it as a single part with PartIndex 1. On
        /// any failure the GetObject and the read are repeated once after SetCustomEpochTicks.
        /// </summary>
        public static void SinglethreadingDownload(AliyunOSSDownloadRequest mudrRequest)
        {
            try
            {
                var result = mudrRequest.Client.GetObject(new GetObjectRequest(mudrRequest.BucketName, mudrRequest.Key));

                byte[] fsBytes = new byte[result.ContentLength];
                // ContentLength is converted to int for the read, so the object size must be
                // within int range; ReadFull fills the whole buffer.
                StreamUtils.ReadFull(result.Content, fsBytes, 0, Convert.ToInt32(result.ContentLength));
                mudrRequest.PartStream.EnqueueByLock(new AliyunOSSDownloadPartStream()
                {
                    PartIndex = 1,
                    PartStream = new MemoryStream(fsBytes),
                });
            }
            catch (Exception)
            {
                SetCustomEpochTicks();

                var result = mudrRequest.Client.GetObject(new GetObjectRequest(mudrRequest.BucketName, mudrRequest.Key));

                byte[] fsBytes = new byte[result.ContentLength];
                StreamUtils.ReadFull(result.Content, fsBytes, 0, Convert.ToInt32(result.ContentLength));
                mudrRequest.PartStream.EnqueueByLock(new AliyunOSSDownloadPartStream()
                {
                    PartIndex = 1,
                    PartStream = new MemoryStream(fsBytes),
                });
            }
            finally
            {

            }
        }

        /// <summary>
        /// Fetches the whole object into memory in one GetObject with no retry. Five workers then
        /// cut it into PartSize slices and enqueue them on mudrRequest.PartStream, and the method
        /// returns once every worker has drained the index queue.
        /// </summary>
        public static void MultithreadingDownload(AliyunOSSDownloadRequest mudrRequest)
        {
            var result = mudrRequest.Client.GetObject(new GetObjectRequest(mudrRequest.BucketName, mudrRequest.Key));

            byte[] fsBytes = new byte[result.ContentLength];
            StreamUtils.ReadFull(result.Content, fsBytes, 0, Convert.ToInt32(result.ContentLength));

            // The part total comes from the bytes actually received, not from mudrRequest.Length.
            // For example, 5 MB received with PartSize 2 MB gives indexes 0, 1 and 2, with a 1 MB
            // last slice.
            long PartCount = (int)(fsBytes.Length / mudrRequest.PartSize);
            SafeQueue<int> PartIndexs = new SafeQueue<int>();
            Stopwatch stopWatch = new Stopwatch();

            for (int i = 0; i < PartCount + (fsBytes.Length % mudrRequest.PartSize == 0 ? 0 : 1); i++)
            {
                PartIndexs.EnqueueByLock(i);
            }

            Semaphore are = new Semaphore(0, 5);
            for (int i = 0; i < 5; i++)
            {
                Worker w = new Worker();
                w.isPrivateWorkerThread = true;
                w.Name = "OssDownloadWorkerThread_private_" + i.ToString();
                w.AddWork(("RId=" + mudrRequest.LogId + ";" + "Thread=" + Thread.CurrentThread.ManagedThreadId + ";" + "File=" + Path.GetFileName(mudrRequest.Path)).Replace("\0", string.Empty).Replace("\n", "<br />").Replace("\r\n", "<br />")
                    + Environment.NewLine
                    + (DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.ffff") + " " + stopWatch.ElapsedMilliseconds + "ms" + " " + "[" + w.Name + "]" + " " + (StackTraceHelper.GetCallPath(1) + "\t" + StackTraceHelper.GetStackFrameFileLocation())).Replace("\0", string.Empty).Replace("\n", "<br />").Replace("\r\n", "<br />"),
                true, s =>
				{
					int partIndex;
					while (PartIndexs.TryDequeueByLock(out partIndex))
					{

                        long partSize = Math.Min(mudrRequest.PartSize, fsBytes.Length - mudrRequest.PartSize * partIndex);
                        byte[] uploadBytes = new byte[partSize];
                        Buffer.BlockCopy(fsBytes, (int)(mudrRequest.PartSize * partIndex), uploadBytes, 0, (int)partSize);

                        // Slices are enqueued in the order workers reach them, so the consumer
                        // must reassemble by PartIndex, which starts at 1 like the upload part
                        // numbers.
                        mudrRequest.PartStream.EnqueueByLock(new AliyunOSSDownloadPartStream()
                        {
                            PartIndex = (partIndex + 1),
                            PartStream = new MemoryStream(uploadBytes),
                        });
                    }
                    // Each worker releases once after finding the queue empty; the loop below
                    // waits for all five.
                    are.Release();
                });
            }

            for (int i = 0; i < 5; i++)
            {
                are.WaitOne();
            }
        }
        #endregion
    }
    #endregion
}
