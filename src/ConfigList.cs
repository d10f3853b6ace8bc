using System.Collections.Generic;

/// <summary>
/// Root of an image-target list file: {"images":[{"image":...,"name":...}, ...]}.
/// </summary>
public class ConfigList
{
    public List<CardConfig> images;
}
