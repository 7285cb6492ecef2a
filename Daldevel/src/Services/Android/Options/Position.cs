/*
 * Mutable value types for a grid cell (row, column) and for toolbar coordinates paired with an
 * orientation.
 */
namespace Services.Android.Options
{
    public struct Position
    {
        private int _row, _column;

        public Position(int row, int column)
        {
            // A struct constructor must assign every field before it can call the property
            // setters, so both fields are set to -1 first and then overwritten.
            _row = _column = -1;

            Row = row;
            Column = column;
        }

        /// <summary>
        /// Null is row -1 and column 0, so it does not compare equal to the Position(-1, -1) that
        /// ToolbarItem uses as its default.
        /// </summary>
        public static Position Null { get => new Position(-1, 0); }

        public int Row
        {
            readonly get => _row;
            set => _row = value;
        }
        public int Column
        {
            readonly get => _column;
            set => _column = value;
        }

        /// <summary>
        /// Compares row and then column. Equals and GetHashCode are not overridden, so they use the
        /// default struct value comparison.
        /// </summary>
        public static bool operator ==(Position a, Position b)
        {
            if (a.Row != b.Row) return false;
            return a.Column == b.Column;
        }

        public static bool operator !=(Position a, Position b)
        {
            if (a.Row != b.Row) return true;
            return !(a.Column == b.Column);
        }
    }

    public struct Position2f
    {
        private float _x, _y;

        public Position2f(float x, float y, Daldevel.RemoteDesktopManager.ToolbarOrientation orientation)
        {
            _x = _y = -1;

            this.X = x;
            this.Y = y;
            this.Orientation = orientation;
        }

        public float X
        {
            readonly get => _x;
            set => _x = value;
        }
        public float Y
        {
            readonly get => _y;
            set => _y = value;
        }

        public Daldevel.RemoteDesktopManager.ToolbarOrientation Orientation { get; set; }
    }
}
