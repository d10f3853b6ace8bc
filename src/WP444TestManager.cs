/*
 * An empty MonoBehaviour; Start and Update have no code.
 */
using UnityEngine;

public class WP444TestManager : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
