/*
 * Plain data for one video, read by VideoCell.InitCell.
 */
using System.Collections.Generic;

public class VideoInfo
{
    public string videoName;
    public int id;
    public string imageUrl;
    public string _textual_description;
    public List<Chapter> urls;
}
