/*
 * Menu for a single letter house with three activity buttons. Start computes the 1-based level of
 * the selected letter and greys out each button whose activity group still has a record
 * DataManager can take. Each handler plays a sound and loads its scene. The game button also sets
 * isPlayGameButton, which the test scenes read to route back here instead of to WP4 and then
 * clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class WP41PageManager : MonoBehaviour
{
	public Image btnJumpImage;
	public Image btnSingImage;
	public Image btnGameImage;

    private int level;

    //是否是"游戏"按钮下的场景    
    public static bool isPlayGameButton;

	static public WP41PageManager instance = null;   

	
	// Awake is called when the script instance is being loaded.
	void Awake()
	{
		// There can be only one instance.
		if (instance == null)
		{
			instance = this;
		}
	}

    // Use this for initialization
    void Start ()
    {   
		Debug.Log ("WP4.1 selectedLetter:"+MainLoader.selectedLetter);


		GameObject title = GameObject.Find ("title");

        // A maps to 1, matching the level numbering used by DataManager.
        level = MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;

        if (!this.wp42Finished())
        {
			// The grey material goes on both the button and its "Label" child image.
			btnJumpImage.material = MWTool.getMaterialGrey();
			btnJumpImage.transform.Find ("Label").GetComponent<Image> ().material = MWTool.getMaterialGrey ();
        }

        if (!this.wp43Finished())
        {
			btnSingImage.material = MWTool.getMaterialGrey();
			btnSingImage.transform.Find ("Label").GetComponent<Image> ().material = MWTool.getMaterialGrey ();
        }

        if (!this.wp44Finished())
        {
			btnGameImage.material = MWTool.getMaterialGrey();
			btnGameImage.transform.Find ("Label").GetComponent<Image> ().material = MWTool.getMaterialGrey ();
        }
    }

	/// <summary>
	/// when click "btn_jump"
	/// </summary>
	public void OnBtnJumpClick()
	{
		AudioController.instance.PlayButtonSound("WP42");
		MWTool.loadScene("WP4.2");
	}

	/// <summary>
	/// when click "btn_sing"
	/// </summary>
	public void OnBtnSingClick()
	{
		AudioController.instance.PlayButtonSound("WP43");
		MWTool.loadScene("WP4.3");
	}

	/// <summary>
	/// when click "btn_game"
	/// </summary>
	public void OnBtnGameClick()
	{
		AudioController.instance.PlayButtonSound("WP44");
        TestModel2ndController.playGame = true;
        // The test model config is loaded only when it has not been loaded yet.
        if (ConfigManager.instance.dictTestModel == null)
        {
            ConfigManager.instance.loadLocalTestModel();
        }

        isPlayGameButton = true;
		MWTool.loadScene("WP4.4");
	}

	/// <summary>
	/// when click "btn_back"
	/// </summary>
	public void OnBackClick()
	{
		MWTool.loadScene("WP4");
	}


    /// <summary>
    /// A group counts as finished only when none of its three record types can still be recorded;
    /// any that can means not done.
    /// </summary>
    private bool wp42Finished()
    {
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LearnLetter))
        {
            return false;
        }

        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LoseWayLetter))
        {
            return false;
        }

        if (DataManager.instance.canRecordLetterHouse(level, RecordType.DanceLetter))
        {
            return false;
        }

        return true;
    }

    private bool wp43Finished()
    {
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LearnWord))
        {
            return false;
        }

        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LoseWayWord))
        {
            return false;
        }

        if (DataManager.instance.canRecordLetterHouse(level, RecordType.DanceWord))
        {
            return false;
        }

        return true;
    }

    private bool wp44Finished()
    {
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.PlayGame))
        {
            return false;
        }

        return true;
    }


  

   /// <summary>
   /// True only when all three groups are finished.
   /// </summary>
   public bool showShareScreen()
    {
        if(wp42Finished() && wp43Finished() && wp44Finished())
        {
            return true;
        }

        return false;
    }
}
