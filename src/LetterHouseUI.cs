/*
 * Extends LetterUIBase, adding only an empty Start method.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;
public class LetterHouseUI : LetterUIBase {

	
	void Start () {   
 
    }
}
