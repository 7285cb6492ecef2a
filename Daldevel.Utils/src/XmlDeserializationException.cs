namespace Daldevel.Utils
{
    /// <summary>
    /// Raised when XML text cannot be read as the expected type. It derives from
    /// InvalidOperationException, which XmlSerializer raises for the same failure.
    /// </summary>
    public class XmlDeserializationException : InvalidOperationException
    {
        public XmlDeserializationException(string message)
            : base(message)
        {
        }

        public XmlDeserializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
