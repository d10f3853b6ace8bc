using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slot machine: its three reels, numbered by their place in the list.
/// </summary>
public class SlotMachine : MonoBehaviour
{
    public List<Line> lines = new List<Line>();

    void Awake()
    {
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i].init(i, this);
        }
    }

    public void spin()
    {
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i].spin();
        }
    }
}
