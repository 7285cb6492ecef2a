namespace System.Drawing.Imaging
{
    /// <summary>
    /// The file format of an image; two formats are equal when they are the same format.
    /// </summary>
    public sealed class ImageFormat
    {
        private readonly string name;

        private ImageFormat(string name)
        {
            this.name = name;
        }

        public static ImageFormat Bmp { get; } = new ImageFormat("Bmp");

        public static ImageFormat Gif { get; } = new ImageFormat("Gif");

        public static ImageFormat Jpeg { get; } = new ImageFormat("Jpeg");

        public static ImageFormat Png { get; } = new ImageFormat("Png");

        public override bool Equals(object obj) => obj is ImageFormat other && other.name == name;

        public override int GetHashCode() => name.GetHashCode();

        public override string ToString() => name;
    }
}
