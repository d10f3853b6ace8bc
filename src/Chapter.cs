/// <summary>
/// One chapter of a video: where it is played from.
/// </summary>
public class Chapter
{
    public string url;
}
