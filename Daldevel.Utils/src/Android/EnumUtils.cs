namespace Daldevel.Utils.Android
{
    /// <summary>
    /// Lists the values of an enum, optionally leaving some out, for example to fill a picker.
    /// </summary>
    public static class EnumUtils
    {
        /// <summary>
        /// Gets a list of the values of a given enum <see cref="Type"/>.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="excluded">An array of excluded values.</param>
        /// <returns>A list of values of an given enum <see cref="Type"/>.</returns>
        public static List<T>? GetEnumValues<T>(T[]? excluded = null)
            where T : struct, IConvertible
        {
            // The constraint also admits non-enum structs such as int, so the enum check has to
            // happen at runtime. For those types the result is null rather than an exception.
            if (!typeof(T).IsEnum)
            {
                return null;
            }

            // Values come back in the order Enum.GetValues gives, which is sorted by underlying
            // value. Enum members that share a value each appear in that array.
            var values = (T[])Enum.GetValues(typeof(T));
            List<T> resultValues = new List<T>();

            if (excluded != null)
            {
                // Except also removes duplicates, so members that share a value collapse to a
                // single entry once anything is excluded. An empty excluded array therefore
                // behaves differently from null.
                resultValues.AddRange(values.Except(excluded));
            }
            else
            {
                resultValues.AddRange(values);
            }

            return resultValues;
        }
    }
}
