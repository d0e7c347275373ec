namespace PelteRo
{
    /// <summary>
    /// 加密方式
    /// </summary>
    public enum EncryptionType
    {
        EncryptionNone,
        EncryptionSSL,
    }
}
