/// <summary>
/// Each value equals its limit; NoLimit is 100000, far above the others.
/// </summary>
public enum TimeLimit
{
    Limit15 = 15,
    Limit25 = 25,
    Limit45 = 45,
    NoLimit = 100000
}
