using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Holds no behaviour; Start and Update are empty.
/// </summary>
public class DownloadMgr : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
