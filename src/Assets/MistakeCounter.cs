/*
 * Shows a grid of mistake markers and turns one on for each mistake. Init clones the template
 * marker to fill 4, 5 or 6 slots. AddMistake animates the next free marker, and after the last
 * slot is used it tells the grandparent ScreenMosaics that the game is over.
 */
using UnityEngine;

public class MistakeCounter : MonoBehaviour
{
    SpriteRenderer MistakeBase;
    SpriteRenderer[] Mistakes;
    int MistakeMax;
    int MistakeCount;
    bool GameOver;

    [SerializeField]
    Sprite[] Frames;

    /// <summary>
    /// Marker offsets for 4, 5 and 6 markers, indexed by MistakeMax - 4.
    /// </summary>
    Vector2[][] Pos = new Vector2[][]
    {
        new Vector2[]{new Vector2(-0.21f, 0.21f), new Vector2(0.21f, 0.21f), new Vector2(-0.21f, -0.21f),  new Vector2(0.21f, -0.21f)},
        new Vector2[]{new Vector2(-0.23f, 0.23f), new Vector2(0.23f, 0.23f), new Vector2(0.00f, 0.00f), new Vector2(-0.23f, -0.23f), new Vector2(0.23f, -0.23f)},
        new Vector2[]{new Vector2(-0.24f, 0.24f), new Vector2(0.00f, 0.24f), new Vector2(0.24f, 0.24f), new Vector2(-0.24f, -0.24f), new Vector2(0.00f, -0.24f), new Vector2(0.24f, -0.24f)}
    };
    Vector3[] Scales = new Vector3[]
    {
        new Vector3(1, 1, 0),
        new Vector3(0.8f, 0.8f, 0),
        new Vector3(0.78f, 0.78f, 0)
    };

    void Start()
    {
    }

    public void Init(int _max)
    {
        MistakeMax = _max;
        MistakeCount = 0;
        Mistakes = new SpriteRenderer[MistakeMax];
        // Index 1 assumes the first renderer found belongs to this object and the second is the
        // template marker.
        MistakeBase = GetComponentsInChildren<SpriteRenderer>()[1];
        GameOver = false;
        for (int i = 0; i < MistakeMax; ++i)
        {
            // Slot 0 reuses the template; the other slots are copies parented here.
            Mistakes[i] = (i == 0) ? MistakeBase : Instantiate(MistakeBase, gameObject.transform);
            Mistakes[i].transform.position = new Vector2(gameObject.transform.position.x + Pos[MistakeMax - 4][i].x, gameObject.transform.position.y + Pos[MistakeMax - 4][i].y);
            Mistakes[i].transform.localScale = Scales[MistakeMax - 4];
        }
    }

    public void AddMistake()
    {
        // The call after all MistakeMax markers are lit ends the game, so game over comes on
        // mistake MistakeMax + 1. GameOver makes it fire once.
        if (MistakeCount >= MistakeMax)
        {
            if (!GameOver)
            {
                GameOver = true;
                SendGameOver();
            }
            return;
        }
        Mistakes[MistakeCount].sprite = Frames[1];
        // Starts enlarged and springs back to the slot scale.
        Mistakes[MistakeCount].transform.localScale = new Vector2(1.5f, 1.5f);
        iTween.ScaleTo(Mistakes[MistakeCount].gameObject, iTween.Hash("scale", Scales[MistakeMax - 4], "time", 1.5f, "easetype", iTween.EaseType.easeOutElastic));
        MistakeCount++;
    }

    public int GetMistakeCount()
    {
        return MistakeCount;
    }

    public void Restart()
    {
        MistakeCount = 0;
        GameOver = false;
        foreach (SpriteRenderer s in Mistakes)
            s.sprite = Frames[0];
    }

    void SendGameOver()
    {
        // Assumes this counter sits two levels below the ScreenMosaics object.
        gameObject.transform.parent.parent.GetComponent<ScreenMosaics>().TooManyMistakes();
    }
}
