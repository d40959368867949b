namespace GALNOTIA
{
    /// <summary>
    /// Small helpers for values read from the settings.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Gives the value, or the default when the value is null or blank.
        /// </summary>
        public static string GetValue(string value, string defaultValue)
        {
            return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
        }
    }
}
