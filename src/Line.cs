using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reel of the slot machine: its child Tiles sit on rows 90 units apart, row 3 being the
/// centre. A spin moves every tile down one row per step (the bottom tile wraps to the top with a
/// new letter); the last step is the non-linear one, after which the centre tile reports its letter.
/// </summary>
public class Line : MonoBehaviour
{
    private const float StepTime = 0.15f;
    private const int CentreRow = 3;

    private int _lineIndex = 0;

    private List<Tile> _tiles = new List<Tile>();
    private List<int> _rows = new List<int>();
    private bool _spinning = false;

    public void init(int index, SlotMachine slotMachine)
    {
        _lineIndex = index;
        _tiles.Clear();
        _rows.Clear();
        Tile[] tiles = GetComponentsInChildren<Tile>(true);
        for (int i = 0; i < tiles.Length; i++)
        {
            Tile tile = tiles[i];
            tile.slotMachine = slotMachine;
            tile.lineScript = this;
            tile.lineIndex = _lineIndex;
            tile.idx = i;
            tile.SetTileType(tileType());
            tile.MoveTo(i);
            _tiles.Add(tile);
            _rows.Add(i);
        }
    }

    public void spin()
    {
        if (_spinning)
        {
            return;
        }
        _spinning = true;
        // Asked at once, so the reels ask WordSpwan in line order.
        string stopLetter = WordSpwan.instance.randomLetter(_lineIndex);
        StartCoroutine(spinSteps(stopLetter));
    }

    private IEnumerator spinSteps(string stopLetter)
    {
        // Every tile wraps at least once; later reels run a little longer, so they stop in turn.
        int total = _tiles.Count * 2 + _lineIndex * 2;
        for (int step = 1; step <= total; step++)
        {
            bool last = step == total;
            for (int i = 0; i < _tiles.Count; i++)
            {
                int row = (_rows[i] + 1) % _tiles.Count;
                _rows[i] = row;
                if (row == 0)
                {
                    _tiles[i].MoveTo(0);
                    // The tile wrapping three steps before the end is the one that stops on the centre row.
                    if (total - step == CentreRow)
                    {
                        _tiles[i].letterText.text = stopLetter;
                    }
                    else
                    {
                        _tiles[i].SetTileType(tileType());
                    }
                }
                else
                {
                    _tiles[i].TweenMoveTo(row, !last);
                }
            }
            // The last step is a two-part tween, twice as long.
            yield return new WaitForSeconds(last ? StepTime * 2f : StepTime);
        }
        _spinning = false;
    }

    // The middle reel shows vowels, the outer reels consonants.
    private int tileType()
    {
        return _lineIndex == 1 ? 1 : 0;
    }
}
