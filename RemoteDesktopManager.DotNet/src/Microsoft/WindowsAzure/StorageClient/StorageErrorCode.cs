namespace Microsoft.WindowsAzure.StorageClient
{
    /// <summary>
    /// The kind of storage service error that a <see cref="StorageClientException"/> carries.
    /// </summary>
    public enum StorageErrorCode
    {
        None = 0,
    }
}
