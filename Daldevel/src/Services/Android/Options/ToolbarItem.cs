/*
 * Describes one toolbar button, either by SVG image name or by text and size. Each button has a
 * grid position, a second position for a minimalist layout, and flags for locking it in place and
 * for availability.
 */
using System;

namespace Services.Android.Options
{
    [Serializable]
    public class ToolbarItem : ICloneable
    {
        public ToolbarItem() { }

        /// <summary>
        /// Parameter names differ from the properties they set: isFixed sets IsLockedInPlace,
        /// isEnabled sets IsAvailable, and horizontalPosition sets MinimalistPosition, which
        /// defaults to (-1, -1).
        /// </summary>
        public ToolbarItem(
            string svgName,
            Position position,
            bool isFixed = false,
            bool isEnabled = true,
            Position? horizontalPosition = null)
        {
            this.ButtonSvgName = svgName;
            this.Position = position;
            this.IsLockedInPlace = isFixed;
            this.IsAvailable = isEnabled;
            this.MinimalistPosition = horizontalPosition ?? new Position(-1, -1);
        }

        /// <summary>
        /// The text form leaves ButtonSvgName null, while the SVG form leaves ButtonText null and
        /// ButtonSize 0.
        /// </summary>
        public ToolbarItem(
            string text,
            float size,
            Position position,
            bool isLockedInPlace = false,
            bool isAvailable = true,
            Position? minimalistPosition = null)
        {
            this.ButtonText = text;
            this.ButtonSize = size;
            this.Position = position;
            this.IsLockedInPlace = isLockedInPlace;
            this.IsAvailable = isAvailable;
            this.MinimalistPosition = minimalistPosition ?? new Position(-1, -1);
        }

        public string ButtonText { get; set; }

        public string ButtonSvgName { get; set; }

        public float ButtonSize { get; set; }

        public Position Position { get; set; }

        public bool IsLockedInPlace { get; set; }

        public bool IsAvailable { get; set; }

        public Position MinimalistPosition { get; set; }

        /// <summary>
        /// Positions are structs and are copied by value, and the strings are immutable, so the
        /// clone shares no mutable state with the original.
        /// </summary>
        public object Clone()
        {
            return new ToolbarItem()
            {
                ButtonText = this.ButtonText,
                ButtonSvgName = this.ButtonSvgName,
                ButtonSize = this.ButtonSize,
                Position = this.Position,
                IsLockedInPlace = this.IsLockedInPlace,
                IsAvailable = this.IsAvailable,
                MinimalistPosition = this.MinimalistPosition,
            };
        }
    }
}
