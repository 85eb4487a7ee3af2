public static class Constant
{
    /// <summary>Seconds as "hh:mm:ss"; a time already run out shows as 00:00:00.</summary>
    public static string FormatTime(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
}
