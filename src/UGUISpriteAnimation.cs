/*
 * Plays a frame-by-frame sprite animation on an Image and, for each frame index, tilts the Left
 * and Right objects around Z. It also dresses the figure for the letter in
 * MainLoader.selectedLetter: the body sprite comes from Resources, and the child colours, start
 * positions and base rotations come from static tables. Awake and Start both load the body sprite.
 * Start then colours the Left and Right children, places them, and either starts playback or
 * leaves it idle. Update steps mCurFrame at FPS and hands each new index to SetSprite. The static
 * tables are shared by every instance and are filled on the first lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ANIMATION
/// </summary>
[RequireComponent(typeof(Image))]
public class UGUISpriteAnimation : MonoBehaviour
{

    // 帧图片
    public Image ImageSource;
    /// <summary>
    /// Left and Right each need direct children named "1" and "2" that carry an Image, which
    /// getColorWord colours. Their local positions are set once in Start, and their Z rotation is
    /// rewritten on every frame SetSprite handles.
    /// </summary>
    public GameObject Left;
    public GameObject Right;
    /// <summary>
    /// Body only receives a sprite, loaded by letter in Awake and again in Start through
    /// getSpriteWord.
    /// </summary>
    public GameObject Body;
    // 图片帧数组
    public List<Sprite> SpriteFrames;
    // 帧率
    public float FPS = 5f;
    // 是否正在播放
    public bool IsPlaying;
    // 播放顺序
    public bool Foward = true;
    // 是否自动播放
    public bool AutoPlay;
    // 当前帧
    public int mCurFrame;
    // 是否循环播放
    public bool Loop;
    // 差值时间
    float mDelta;
    /// <summary>
    /// Update checks this before stepping, so an empty SpriteFrames list keeps the animation from
    /// advancing even while IsPlaying is true.
    /// </summary>
    public int FrameCount
    {
        get
        {
            return SpriteFrames.Count;
        }
    }

    /// <summary>
    /// Clip 右部分动画 数据
    /// </summary>
    public static Dictionary<string, List<string>> _wordAll_Right_Rotation = new Dictionary<string, List<string>>();
    /// <summary>
    /// Clip 左部分动画 数据
    /// </summary>
    public static Dictionary<string, List<string>> _wordAll_Left_Rotation = new Dictionary<string, List<string>>();

    /// <summary>
    /// Keys are an upper-case letter followed by "1" or "2", such as "A1" and "A2". initColor fills
    /// this the first time getLetterColor finds it empty.
    /// </summary>
    public static Dictionary<string, Color> hColor = new Dictionary<string, Color>();

    /// <summary>
    /// Keyed by upper-case letter; SetSprite reads only the z component of these vectors.
    /// </summary>
    public static Dictionary<string, Vector3> word_Right_Rotation = new Dictionary<string, Vector3>();
    public static Dictionary<string, Vector3> word_Left_Rotation = new Dictionary<string, Vector3>();

    /// <summary>
    /// Local positions keyed by upper-case letter, used once by getPositionWord at Start.
    /// </summary>
    public static Dictionary<string, Vector3> word_Right_Position = new Dictionary<string, Vector3>();
    public static Dictionary<string, Vector3> word_Left_Position = new Dictionary<string, Vector3>();

    /// <summary>
    /// The path is built from the selected letter, so letter "A" gives
    /// "Sprites/WP5/WP512/wordBody/Abody". Resources.Load returns null when no sprite exists at
    /// that path, which leaves Body's Image without a sprite.
    /// </summary>
    private void Awake()
    {
        string path_wordbody = "Sprites/WP5/WP512/wordBody/" + MainLoader.selectedLetter + "body";
        UnityEngine.Sprite sp = Resources.Load<UnityEngine.Sprite>(path_wordbody);
        Body.GetComponent<Image>().sprite = sp;
    }
    // Use this for initialization
    void Start()
    {
        // Everything in Start only sets up appearance and flags. Play does not draw a frame
        // itself, so the Image keeps its current sprite until the first Update tick moves
        // mCurFrame one step on.
        getSpriteWord();
        getColorWord();
        getPositionWord();
        if (AutoPlay) { Play(); }
        else { IsPlaying = false; }
    }

    /// <summary>
    /// 初始化位置
    /// </summary>
    private void getPositionWord()
    {
        // A letter with no table entry places the object at Vector3.zero, the parent's origin.
        Right.transform.localPosition = getWord_right_Position(MainLoader.selectedLetter);
        Left.transform.localPosition = getWord_left_Position(MainLoader.selectedLetter);
    }

    private void getSpriteWord()
    {
        string path_wordbody = "Sprites/WP5/WP512/wordBody/" + MainLoader.selectedLetter + "body";
        UnityEngine.Sprite sp = Resources.Load<UnityEngine.Sprite>(path_wordbody);
        Body.GetComponent<Image>().sprite = sp;
    }
	//word颜色
    private void getColorWord()
    {
        // i takes only the values 1 and 2. Adding i to the letter string builds the colour key, so
        // letter "A" with i = 1 gives "A1". Left and Right use the same key, so their matching
        // children always get the same colour.
        for (int i = 1; i < 3; i++)
        {
            Left.transform.Find(i.ToString()).GetComponent<Image>().color = getLetterColor(MainLoader.selectedLetter + i);
            Right.transform.Find(i.ToString()).GetComponent<Image>().color = getLetterColor(MainLoader.selectedLetter + i);
        }
    }

    public static Vector3 getWord_right_Position(string letter)
    {
        // Lazy fill: an empty table triggers its init method, which adds all 26 letters, so later
        // calls skip the init. The lookup upper-cases its argument, so "a" and "A" find the same
        // entry; an unknown key returns Vector3.zero.
        if (word_Right_Position.Count == 0)
        {
            initRightPosition();
        }
        if (word_Right_Position.ContainsKey(letter.ToUpper()))
        {
            return word_Right_Position[letter.ToUpper()];
        }
        return Vector3.zero;
    }
    /// <summary>
    /// Same lazy fill and upper-case lookup as the right side, but against the left position table.
    /// </summary>
    public static Vector3 getWord_left_Position(string letter)
    {
        if (word_Left_Position.Count == 0)
        {
            initLefttPosition();
        }
        if (word_Left_Position.ContainsKey(letter.ToUpper()))
        {
            return word_Left_Position[letter.ToUpper()];
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Upper-casing makes "a1" match "A1". A key missing from the table, for example a letter
    /// paired with a digit other than 1 or 2, yields Color.black.
    /// </summary>
    public static Color getLetterColor(string letter)
    {
        if (hColor.Count == 0)
        {
            initColor();
        }
        if (hColor.ContainsKey(letter.ToUpper()))
        {
            return hColor[letter.ToUpper()];
        }
        return Color.black;
    }

    /// <summary>
    /// The fallback (1, 1, 1) is returned for an unknown letter. SetSprite would then use its z
    /// value of 1 as the base angle.
    /// </summary>
    public static Vector3 getWord_right_Rotation(string letter)
    {
        if (word_Right_Rotation.Count == 0)
        {
            initWord_Right_Rotation();
        }
        if (word_Right_Rotation.ContainsKey(letter.ToUpper()))
        {
            return word_Right_Rotation[letter.ToUpper()];
        }
        return new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Same pattern as the right-side lookup, reading the left rotation table.
    /// </summary>
    public static Vector3 getWord_Left_Rotation(string letter)
    {
        if (word_Left_Rotation.Count == 0)
        {
            initWord_Left_Rotation();
        }
        if (word_Left_Rotation.ContainsKey(letter.ToUpper()))
        {
            return word_Left_Rotation[letter.ToUpper()];
        }
        return new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so clearing first lets this run again without
    /// failing. Every letter gets the same base Z angle of 12 degrees.
    /// </summary>
    static void initWord_Right_Rotation()
    {
        word_Right_Rotation.Clear();
        word_Right_Rotation.Add("A", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("B", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("C", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("D", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("E", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("F", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("G", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("H", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("I", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("J", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("K", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("L", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("M", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("N", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("O", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("P", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("Q", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("R", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("S", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("T", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("U", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("V", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("W", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("X", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("Y", new Vector3(0, 0, 12));
        word_Right_Rotation.Add("Z", new Vector3(0, 0, 12));

    }
    /// <summary>
    /// As with the right table, the Clear comes first. Every letter gets a base Z angle of -59
    /// degrees.
    /// </summary>
    static void initWord_Left_Rotation()
    {
        word_Left_Rotation.Clear();
        word_Left_Rotation.Add("A", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("B", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("C", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("D", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("E", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("F", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("G", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("H", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("I", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("J", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("K", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("L", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("M", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("N", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("O", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("P", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("Q", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("R", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("S", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("T", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("U", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("V", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("W", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("X", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("Y", new Vector3(0, 0, -59));
        word_Left_Rotation.Add("Z", new Vector3(0, 0, -59));

    }

    /// <summary>
    /// Holds 52 entries: "A1" through "Z1", then "A2" through "Z2". Channels are written on a 0-255
    /// scale and divided by 255f to fit Unity's 0-1 range, so 151 / 255f is about 0.592. The
    /// three-argument Color constructor leaves alpha at 1.
    /// </summary>
    static void initColor()
    {
        hColor.Clear();
        hColor.Add("A1", new Color(151 / 255f, 10 / 255f, 17 / 255f));
        hColor.Add("B1", new Color(120 / 255f, 192 / 255f, 107 / 255f));
        hColor.Add("C1", new Color(238 / 255f, 155 / 255f, 53 / 255f));
        hColor.Add("D1", new Color(130 / 255f, 132 / 255f, 51 / 255f));
        hColor.Add("E1", new Color(70 / 255f, 19 / 255f, 85 / 255f));
        hColor.Add("F1", new Color(133 / 255f, 179 / 255f, 26 / 255f));
        hColor.Add("G1", new Color(139 / 255f, 0 / 255f, 121 / 255f));
        hColor.Add("H1", new Color(169 / 255f, 34 / 255f, 38 / 255f));
        hColor.Add("I1", new Color(143 / 255f, 191 / 255f, 239 / 255f));
        hColor.Add("J1", new Color(191 / 255f, 39 / 255f, 25 / 255f));
        hColor.Add("K1", new Color(164 / 255f, 106 / 255f, 21 / 255f));
        hColor.Add("L1", new Color(219 / 255f, 165 / 255f, 5 / 255f));
        hColor.Add("M1", new Color(244 / 255f, 179 / 255f, 2 / 255f));
        hColor.Add("N1", new Color(223 / 255f, 21 / 255f, 19 / 255f));
        hColor.Add("O1", new Color(246 / 255f, 124 / 255f, 38 / 255f));
        hColor.Add("P1", new Color(238 / 255f, 155 / 255f, 53 / 255f));
        hColor.Add("Q1", new Color(202 / 255f, 152 / 255f, 47 / 255f));
        hColor.Add("R1", new Color(189 / 255f, 27 / 255f, 14 / 255f));
        hColor.Add("S1", new Color(208 / 255f, 1 / 255f, 0 / 255f));
        hColor.Add("T1", new Color(201 / 255f, 3 / 255f, 4 / 255f));
        hColor.Add("U1", new Color(255 / 255f, 116 / 255f, 23 / 255f));
        hColor.Add("V1", new Color(216 / 255f, 68 / 255f, 56 / 255f));
        hColor.Add("W1", new Color(31 / 255f, 139 / 255f, 28 / 255f));
        hColor.Add("X1", new Color(147 / 255f, 156 / 255f, 153 / 255f));
        hColor.Add("Y1", new Color(152 / 255f, 43 / 255f, 36 / 255f));
        hColor.Add("Z1", new Color(92 / 255f, 151 / 255f, 64 / 255f));

        hColor.Add("A2", new Color(224 / 255f, 0 / 255f, 27 / 255f));
        hColor.Add("B2", new Color(166 / 255f, 213 / 255f, 157 / 255f));
        hColor.Add("C2", new Color(252 / 255f, 211 / 255f, 162 / 255f));
        hColor.Add("D2", new Color(172 / 255f, 175 / 255f, 67 / 255f));
        hColor.Add("E2", new Color(109 / 255f, 24 / 255f, 117 / 255f));
        hColor.Add("F2", new Color(169 / 255f, 204 / 255f, 5 / 255f));
        hColor.Add("G2", new Color(200 / 255f, 43 / 255f, 160 / 255f));
        hColor.Add("H2", new Color(213 / 255f, 69 / 255f, 49 / 255f));
        hColor.Add("I2", new Color(201 / 255f, 223 / 255f, 248 / 255f));
        hColor.Add("J2", new Color(235 / 255f, 54 / 255f, 33 / 255f));
        hColor.Add("K2", new Color(190 / 255f, 135 / 255f, 20 / 255f));
        hColor.Add("L2", new Color(251 / 255f, 206 / 255f, 3 / 255f));
        hColor.Add("M2", new Color(248 / 255f, 212 / 255f, 0 / 255f));
        hColor.Add("N2", new Color(254 / 255f, 66 / 255f, 54 / 255f));
        hColor.Add("O2", new Color(246 / 255f, 157 / 255f, 31 / 255f));
        hColor.Add("P2", new Color(252 / 255f, 219 / 255f, 0 / 255f));
        hColor.Add("Q2", new Color(202 / 255f, 152 / 255f, 47 / 255f));
        hColor.Add("R2", new Color(234 / 255f, 61 / 255f, 47 / 255f));
        hColor.Add("S2", new Color(253 / 255f, 59 / 255f, 57 / 255f));
        hColor.Add("T2", new Color(234 / 255f, 36 / 255f, 0 / 255f));
        hColor.Add("U2", new Color(249 / 255f, 145 / 255f, 0 / 255f));
        hColor.Add("V2", new Color(255 / 255f, 102 / 255f, 102 / 255f));
        hColor.Add("W2", new Color(127 / 255f, 218 / 255f, 122 / 255f));
        hColor.Add("X2", new Color(147 / 255f, 156 / 255f, 153 / 255f));
        hColor.Add("Y2", new Color(180 / 255f, 99 / 255f, 80 / 255f));
        hColor.Add("Z2", new Color(123 / 255f, 186 / 255f, 92 / 255f));

    }

    /// <summary>
    /// Entries are local x and y offsets with z at 0. Most letters share (-239, -192), and a few
    /// letters use their own offsets.
    /// </summary>
    static void initRightPosition()
    {
        word_Right_Position.Clear();
        word_Right_Position.Add("A", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("B", new Vector3(-195, -213, 0));
        word_Right_Position.Add("C", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("D", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("E", new Vector3(-216, -200f, 0));
        word_Right_Position.Add("F", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("G", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("H", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("I", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("J", new Vector3(-234, -192f, 0));
        word_Right_Position.Add("K", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("L", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("M", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("N", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("O", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("P", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("Q", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("R", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("S", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("T", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("U", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("V", new Vector3(-241, -181, 0));
        word_Right_Position.Add("W", new Vector3(-239, -192f, 0));
        word_Right_Position.Add("X", new Vector3(-194, -164, 0));
        word_Right_Position.Add("Y", new Vector3(-211, -199, 0));
        word_Right_Position.Add("Z", new Vector3(-208, -199, 0));

    }

    /// <summary>
    /// Left-side local offsets. Most letters share (-83, -207), and the rest use their own values.
    /// </summary>
    static void initLefttPosition()
    {
        word_Left_Position.Clear();
        word_Left_Position.Add("A", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("B", new Vector3(-125, -207f, 0));
        word_Left_Position.Add("C", new Vector3(-176, -195f, 0));
        word_Left_Position.Add("D", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("E", new Vector3(-106, -201f, 0));
        word_Left_Position.Add("F", new Vector3(-108, -210f, 0));
        word_Left_Position.Add("G", new Vector3(-109, -195f, 0));
        word_Left_Position.Add("H", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("I", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("J", new Vector3(-103, -200f, 0));
        word_Left_Position.Add("K", new Vector3(-102, -195f, 0));
        word_Left_Position.Add("L", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("M", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("N", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("O", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("P", new Vector3(-90, -207f, 0));
        word_Left_Position.Add("Q", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("R", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("S", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("T", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("U", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("V", new Vector3(-28, -207, 0));
        word_Left_Position.Add("W", new Vector3(-83, -207f, 0));
        word_Left_Position.Add("X", new Vector3(-101, -216, 0));
        word_Left_Position.Add("Y", new Vector3(-82, -207, 0));
        word_Left_Position.Add("Z", new Vector3(-128, -197, 0));
    }
    /// <summary>
    /// 设置图片动画
    /// </summary>
    /// <param name="idx">Spirte序号</param>
    public void SetSprite(int idx)
    {
        // idx must be a valid index into SpriteFrames, or the List indexer throws. Only indices 0
        // to 4 change rotations; any other index swaps the sprite but leaves Left and Right at the
        // angles set by the last handled frame.
        ImageSource.sprite = SpriteFrames[idx];
        switch (idx)
        {
            case 0:
                // eulerAngles sets the world-space rotation, not the local one, and forces X and Y
                // to zero. Frame 0 shows each side at its base angle from the rotation tables.
                Right.transform.eulerAngles = new Vector3(0, 0, getWord_right_Rotation(MainLoader.selectedLetter).z);
                Left.transform.eulerAngles = new Vector3(0, 0, getWord_Left_Rotation(MainLoader.selectedLetter).z);
                break;
            case 1:
                // Right turns by -18 degrees per step while Left turns by +20. For letter "A",
                // Right goes 12 → -6 → -24 and Left goes -59 → -39 → -19 across frames 0, 1 and 2.
                Right.transform.eulerAngles = new Vector3(0, 0, getWord_right_Rotation(MainLoader.selectedLetter).z - 18);
                Left.transform.eulerAngles = new Vector3(0, 0, getWord_Left_Rotation(MainLoader.selectedLetter).z + 20);
                break;
            case 2:
                Right.transform.eulerAngles = new Vector3(0, 0, getWord_right_Rotation(MainLoader.selectedLetter).z - 36);
                Left.transform.eulerAngles = new Vector3(0, 0, getWord_Left_Rotation(MainLoader.selectedLetter).z + 40);
                break;
            // Frame 3 holds the same angles as frame 2, so the pose pauses for one frame at its
            // widest point.
            case 3:
                Right.transform.eulerAngles = new Vector3(0, 0, getWord_right_Rotation(MainLoader.selectedLetter).z - 36);
                Left.transform.eulerAngles = new Vector3(0, 0, getWord_Left_Rotation(MainLoader.selectedLetter).z + 40);
                break;
            // Frame 4 returns both sides to their base angles, matching frame 0.
            case 4:
                Right.transform.eulerAngles = new Vector3(0, 0, getWord_right_Rotation(MainLoader.selectedLetter).z);
                Left.transform.eulerAngles = new Vector3(0, 0, getWord_Left_Rotation(MainLoader.selectedLetter).z);
                break;

        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void Play()
    {
        // Only the flags change, and mCurFrame is not reset. To start again from frame 0, Rewind
        // resets the index before calling this.
        IsPlaying = true;
        Foward = true;
    }

    /// <summary>
    /// 倒序播放动画
    /// </summary>
    public void PlayReverse()
    {
        // Same as Play, except Update now decrements mCurFrame on each tick.
        IsPlaying = true;
        Foward = false;
    }
    void Update()
    {
        // Nothing runs while paused or when there are no frames. mDelta only builds up while
        // playing.
        if (!IsPlaying || FrameCount == 0)
            return;

        // Time accumulates until it passes one frame period: with FPS 5 that period is 1 / 5 = 0.2
        // s. Because 1 / FPS is float division, FPS 0 gives an infinite period, so no frame ever
        // steps.
        mDelta += Time.deltaTime;
        if (mDelta > 1 / FPS)
        {
            // Resetting to 0 rather than subtracting the period drops the overshoot, so the actual
            // rate runs a little below FPS.
            mDelta = 0;
            if (Foward) { mCurFrame++; }
            else { mCurFrame--; }
            // If playback does not loop, it stops with mCurFrame left at FrameCount. SetSprite is
            // skipped, so the last drawn frame stays on screen.
            if (mCurFrame >= FrameCount)
            {
                if (Loop) { mCurFrame = 0; }
                else
                {
                    IsPlaying = false;
                    return;
                }
            }
            else if (mCurFrame < 0)
            {
                // Reverse wrap: with 5 frames, stepping below 0 jumps to frame 4. Without Loop,
                // playback stops with mCurFrame left at -1.
                if (Loop) { mCurFrame = FrameCount - 1; }
                else
                {
                    IsPlaying = false;
                    return;
                }
            }
            // With 5 frames playing forward on a loop, the index runs 1, 2, 3, 4 and then wraps
            // from 5 to 0, and each index is drawn here.
            SetSprite(mCurFrame);

        }
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void Pause()
    {
        // mCurFrame and mDelta are kept, so Resume continues from the same frame.
        IsPlaying = false;
    }
    /// <summary>
    /// 恢复
    /// </summary>
    public void Resume()
    {
        // Continues in the current direction from the current index. It does not touch Foward or
        // mCurFrame.
        if (!IsPlaying)
            IsPlaying = true;
    }
    /// <summary>
    /// 停止播放
    /// </summary>
    public void Stop()
    {
        // Draws frame 0 straight away, which restores the base rotations, and then halts.
        mCurFrame = 0;
        SetSprite(mCurFrame);
        IsPlaying = false;
    }
    /// <summary>
    /// 重新播放
    /// </summary>
    public void Rewind()
    {
        // Frame 0 is drawn at once. Play then sets forward playback, so the next tick moves on to
        // frame 1.
        mCurFrame = 0;
        SetSprite(mCurFrame);
        Play();
    }
}
