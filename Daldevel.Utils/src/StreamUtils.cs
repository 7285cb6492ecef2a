namespace Daldevel.Utils
{
    public static class StreamUtils
    {
        /// <summary>
        /// Copies the rest of the source into the destination, from the current positions.
        /// </summary>
        public static void Copy(Stream source, Stream destination)
        {
            source.CopyTo(destination);
        }
    }
}
