using System;
using System.Collections.Generic;
using Daldevel.Drawing;

namespace Core.Graphics
{
    /// <summary>
    /// The images a list or tree view shows, reached by index or by image name.
    /// </summary>
    public class ImageList
    {
        public ImageCollection Images { get; } = new ImageCollection();
    }

    /// <summary>
    /// Images in order, each with an optional action (such as a tint) that is applied the first
    /// time the image is read by index. Keys are image names, compared without case.
    /// </summary>
    public class ImageCollection
    {
        private readonly List<Entry> entries = new List<Entry>();

        public int Count => entries.Count;

        public Image this[int index]
        {
            get
            {
                var entry = entries[index];
                if (entry.DeferredAction != null)
                {
                    entry.Image = entry.DeferredAction(entry.Image);
                    entry.DeferredAction = null;
                }

                return entry.Image;
            }
        }

        /// <summary>
        /// Null when no image has that name.
        /// </summary>
        public Image this[string key]
        {
            get
            {
                int index = IndexOfKey(key);
                return index < 0 ? null : this[index];
            }
        }

        public void Add(Image image, Func<Image, Image> deferredAction = null)
        {
            entries.Add(new Entry { Image = image, DeferredAction = deferredAction, Name = image?.ImageName });
        }

        /// <summary>
        /// Action i goes with image i; a shorter or null action array leaves the rest as-is.
        /// </summary>
        public void AddRange(Image[] images, Func<Image, Image>[] deferredActions = null)
        {
            for (int i = 0; i < images.Length; i++)
            {
                Add(images[i], deferredActions != null && i < deferredActions.Length ? deferredActions[i] : null);
            }
        }

        public void Clear() => entries.Clear();

        public bool ContainsKey(string key) => IndexOfKey(key) >= 0;

        public int IndexOf(Image image) => entries.FindIndex(e => ReferenceEquals(e.Image, image));

        public int IndexOfKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return -1;
            }

            return entries.FindIndex(e => string.Equals(e.Name, key, StringComparison.OrdinalIgnoreCase));
        }

        private sealed class Entry
        {
            public Func<Image, Image> DeferredAction { get; set; }

            public Image Image { get; set; }

            public string Name { get; set; }
        }
    }
}
