using UnityEngine;
using BRIBEZA.ThreeD.GuideMain;

/// <summary>
/// Holds no behaviour; Start is empty.
/// </summary>
public class ArBase : MonoBehaviour
{
    // Use this for initialization
    public void Start()
    {

    }
}
