namespace TellaDor.HUD
{
    /// <summary>
    /// Splits a time into the digits a clock shows.
    /// </summary>
    public static class TimeUtils
    {
        /// <summary>
        /// The tens and units of the whole minutes and seconds of a time in seconds.
        /// </summary>
        public static void GetSpritesNameForTime(float seconds, out string tenMinutes, out string unitMinutes, out string tenSeconds, out string unitSeconds)
        {
            var whole = (int)seconds;
            var minutes = whole / 60 % 100;
            tenMinutes = (minutes / 10).ToString();
            unitMinutes = (minutes % 10).ToString();
            tenSeconds = (whole % 60 / 10).ToString();
            unitSeconds = (whole % 10).ToString();
        }
    }
}
