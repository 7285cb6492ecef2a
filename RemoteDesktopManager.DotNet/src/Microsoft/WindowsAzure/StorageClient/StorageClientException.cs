using System;
using System.Net.Http;

namespace Microsoft.WindowsAzure.StorageClient
{
	/// <summary>
	/// <para>Represents a Windows Azure storage service exception that is thrown when an error occurs . </para>
	/// </summary>
    public class StorageClientException : Exception
	{

		/// <summary>
		/// ErrorCode has a private setter and no constructor assigns it, so it always reads as the
		/// enum's default value.
		/// </summary>
		public StorageErrorCode ErrorCode { get; private set; }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="StorageClientException"/> class. </para>
        /// </summary>
        public StorageClientException()
			: base()
		{
		}
	}
}
