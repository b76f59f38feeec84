/*
 * Runs one level of a colour-by-number grid puzzle: it reads the level matrix, builds the cell
 * grid with per-colour run-length clues above each column and left of each row, and turns mouse
 * drags into straight chains of cells that are opened one colour at a time. Start fades the screen
 * in, and its tween completion calls AfterLoad, which builds everything and only then sets
 * Interactive so that Update starts reading input. A released chain runs through OpenChain, then
 * CheckCompleteCross strikes clues and fills finished lines, and CheckCompleteColor either moves
 * the wheel to the next colour or opens the summary. Chain, grid size, layout offsets and progress
 * are shared through the static Reg fields. Three buffs (random reveal, hammer, area) and the coin
 * and token rewards feed the same open-and-check path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenMosaics : MonoBehaviour
{
    /// <summary>
    /// Replaced in LevelDataRead by the level's colour list, which is then sorted ascending, so
    /// SceneColors[0] is the lowest colour id and is the colour AfterLoad starts with.
    /// </summary>
    public List<int> SceneColors = new List<int>();

    /// <summary>
    /// Template cell: LevelCreate uses this instance itself as cell (0,0) and clones it for every
    /// other cell.
    /// </summary>
    [SerializeField]
    private Cell originalCell;
    [SerializeField]
    private TextMesh coinsLabel;
    [SerializeField]
    private GameObject imageBack;
    [SerializeField]
    private ColorWheel Wheel;
    [SerializeField]
    private FlyingMessage MessageFlying;
    [SerializeField]
    private Pet Animal;
    /// <summary>
    /// Frame pieces laid out in AfterLoad; indices 10 to 13 serve as templates that are cloned
    /// along the grid edges and between 5-cell blocks.
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] Frames;
    [SerializeField]
    private SpriteButtonBuff[] Buffs;
    /// <summary>
    /// Cursor guides: 0 and 1 span the grid's width and height, 2 to 6 follow the hovered cell in
    /// Update, and SetColor tints 0 to 3 and 6.
    /// </summary>
    [SerializeField]
    private GameObject[] Markers;
    /// <summary>
    /// Pool of chain digits shown along a drag; chain[0] is also the template that every clue digit
    /// is cloned from, and LevelCreate fills indices 1 to ChainMax-1.
    /// </summary>
    [SerializeField]
    private Digit[] chain;
    /// <summary>
    /// Indexed by a number: a clue run of length n uses chainDigit[n], and chain position i uses
    /// chainDigit[i + 1].
    /// </summary>
    [SerializeField]
    private Sprite[] chainDigit;
    [SerializeField]
    protected string[] MusicTracks;

    public Sprite[] imagesCells;

    /// <summary>
    /// Jagged arrays of clue digits per column and per row, stored in the order GetDigitsCol and
    /// GetDigitsRow return runs (bottom to top, right to left), which the strike checks depend on.
    /// </summary>
    private Digit[][] DigitsCols;
    private Digit[][] DigitsRows;
    private int CurrentColor;

    /// <summary>
    /// Offsets from a centre cell: index 0 is the centre, 1-4 its orthogonal neighbours, 5-8 the
    /// diagonals, 9-12 the orthogonal cells two steps away; the hammer uses the first 9 (a 3x3
    /// block) and the area buff the first 5, 9 or 13.
    /// </summary>
    private Point[] PointsAdd = new Point[] { new Point(0, 0), new Point(0, 1), new Point(0, -1), new Point(1, 0), new Point(-1, 0), new Point(1, 1), new Point(1, -1), new Point(-1, 1), new Point(-1, -1), new Point(0, 2), new Point(0, -2), new Point(2, 0), new Point(-2, 0) };

    /// <summary>
    /// Interactive gates Update's grid input and lets OpenSummary run once; Hidden and
    /// HiddenCellsField stop a fade from being started twice; IsFin keeps the summary outcome for
    /// CalcResult on Close.
    /// </summary>
    private bool Interactive, Hidden, HiddenCellsField, IsFin;

    private GameObject CellsField;
    private Cell[,] Cells;
    /// <summary>
    /// Renderers whose alpha the SetAlpha callbacks change; Show, Hide and HideCellsField refill it
    /// before fading so that objects created since are included.
    /// </summary>
    private Renderer[] ShowGroup;

    private bool BonusHammer, BonusArea;

    private GameObject Popup;
    private List<Point> Points;

    private MistakeCounter Mistakes;
    /// <summary>
    /// Reward schedule with one entry per grid cell, consumed in order each time an opened cell
    /// returns a positive reward (see CreateRewards and CheckClick).
    /// </summary>
    private int[] Rewards;
    /// <summary>
    /// CounterCells is the next index into Rewards; CounterHints and CounterMists are only ever set
    /// to 0 or 1 and are stored per level in OpenSummary.
    /// </summary>
    private int CounterCells, CounterCoins, CounterHints, CounterMists;
    /// <summary>
    /// MouseNormal is toggled by MouseSwitch; when false, left chains open with the non-colour
    /// action and the right button starts no chain.
    /// </summary>
    private bool MouseNormal, LeftMousePressed, RightMousePressed, Cheater;

//-----------------------------------------------------------------------------------------------
    private void Start()
    {
        // Screens are loaded additively (see Close), so this scene is made active first; AfterLoad
        // later reads the active scene's name as Reg.ScenePrev.
        Reg.PreCaching("ScreenMosaics");

        SceneManager.SetActiveScene(gameObject.scene);
        UnityEngine.EventSystems.EventSystem.current.enabled = true;

        // Level numbers are 1-based, hence the -1 index; when back_id is 1 the sprite already set
        // on imageBack is kept.
        int back_id = Config.Tasks[Reg.LevelToLoad - 1].back + 1;
        if (back_id != 1) imageBack.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("background_" + back_id);

        // Every child renderer starts transparent and the background fades in from alpha 0; when
        // that tween completes, iTween calls AfterLoad on this object by name.
        ShowGroup = GetComponentsInChildren<Renderer>();
        SetAlpha(0);
        iTween.ColorFrom(imageBack.gameObject, iTween.Hash("a", 0, "time", Reg.BlendDuration, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "AfterLoad", "oncompletetarget", gameObject));
        if (MusicTracks != null) Reg.AudioMusic.GetComponent<AudioManager>().PlayMusicArray(MusicTracks);

        MouseNormal = true;
    }
//-----------------------------------------------------------------------------------------------
    private void AfterLoad()
    {
        // The previous screen is unloaded only now, after this screen has faded in, and this
        // scene's name is stored so the next screen can unload it in turn.
        if (Reg.ScenePrev != null) SceneManager.UnloadSceneAsync(Reg.ScenePrev);
        Reg.ScenePrev = SceneManager.GetActiveScene().name;

        Interactive = false;
        CellsField = GameObject.Find("CellsField");
        Mistakes = GetComponentInChildren<MistakeCounter>();
        // The mistake counter is set to 4 plus the upgrade level in Reg.UpBuffs[3], so upgrade
        // level 2 gives 6.
        Mistakes.Init(Reg.UpBuffs[3] + 4);

        iTween.ColorTo(imageBack.gameObject, iTween.Hash("r", 0.4f, "g", 0.4f, "b", 0.5f, "a", 1, "time", Reg.BlendDuration, "easetype", iTween.EaseType.easeInOutSine));
        // On this first call Cells is still null, so SetTiles only loads the tile sprites.
        SetTiles();

        LevelDataRead(Reg.LevelToLoad);
        Reg.ChainLast = Reg.ChainFirst = null;
        Reg.ChainLength = 0;
        CounterCells = CounterCoins = CounterHints = CounterMists = 0;
        SetCoins(CounterCoins);

        // The layout is sized for at most 4 blocks of 5 columns and 3 blocks of 5 rows; each
        // missing block shifts the grid by 2.5 cells to keep it centred, e.g. a 10x10 level (2
        // blocks each way) moves 5 cells right and 2.5 cells down. Integer division means a
        // 12-wide level counts as 2 blocks.
        int blocks_x = Reg.Matrix_X / 5;
        int blocks_y = Reg.Matrix_Y / 5;
        Reg.CellsOffX = Reg.CellsStartX + Reg.CellSize * 2.5f * (4 - blocks_x);
        Reg.CellsOffY = Reg.CellsStartY - Reg.CellSize * 2.5f * (3 - blocks_y);
        // Must run after the offsets are set, since every cell and clue position is computed from
        // Reg.CellsOffX and Reg.CellsOffY.
        LevelCreate();

        Wheel.Init();
        Animal.transform.position = new Vector3(Reg.CellsOffX - 0.9f, Reg.CellsOffY + 0.85f);

        // The frame code steps 2 world units per 5-cell block; pX1 and pY1 place the right and
        // bottom frame pieces, e.g. a 12x10 level hides frames 1, 2, 4, 5, 7 and 8 and uses pX1 =
        // 2.1 and pY1 = 2.08.
        float pX1 = 6.1f;
        float pY1 = 4.08f;

        if (Reg.Matrix_X < 20)
        {
            Frames[2].enabled = Frames[8].enabled = false;
            pX1 = 4.1f;
        }

        if (Reg.Matrix_X < 15)
        {
            Frames[1].enabled = Frames[7].enabled = false;
            pX1 = 2.1f;
        }

        if (Reg.Matrix_Y < 15)
        {
            Frames[4].enabled = Frames[5].enabled = false;
            pY1 = 2.08f;
        }

        // Full-length markers are scaled to the grid size in cells; all markers take their origin
        // at the grid's top-left corner, and Update moves 2 to 6 from there.
        Markers[0].transform.localScale = new Vector3(Reg.Matrix_X, 3.575f, 1);
        Markers[1].transform.localScale = new Vector3(3.575f, Reg.Matrix_Y, 1);

        Markers[2].transform.localScale = new Vector3( 1, 3.575f, 1);
        Markers[3].transform.localScale = new Vector3(3.575f, 1, 1);
        Markers[4].transform.localScale = new Vector3(1, Reg.Matrix_Y, 1);
        Markers[5].transform.localScale = new Vector3(Reg.Matrix_X, 1, 1);
        foreach (GameObject marker in Markers)
        {
            marker.transform.position = new Vector3(Reg.CellsOffX - Reg.CellSize / 2, Reg.CellsOffY + Reg.CellSize / 2, 1);
        }

        Frames[0].transform.position = new Vector3(Reg.CellsOffX - Reg.CellSize / 2 - 0.1f, Reg.CellsOffY + Reg.CellSize / 2 + 0.1f);
        Frames[1].transform.position = new Vector3(Frames[0].transform.position.x + 2.1f, Frames[0].transform.position.y);
        Frames[2].transform.position = new Vector3(Frames[0].transform.position.x + 4.1f, Frames[0].transform.position.y);
        Frames[3].transform.position = new Vector3(Frames[0].transform.position.x + pX1, Frames[0].transform.position.y); // 2, 4, 6 box

        Frames[4].transform.position = new Vector3(Frames[0].transform.position.x, Frames[0].transform.position.y - 2);
        Frames[5].transform.position = new Vector3(Frames[0].transform.position.x + pX1 + 1.98f, Frames[0].transform.position.y - 2);

        Frames[6].transform.position = new Vector3(Frames[0].transform.position.x, Frames[0].transform.position.y - pY1);
        Frames[7].transform.position = new Vector3(Frames[0].transform.position.x + 2.1f, Frames[0].transform.position.y - pY1 - 2);
        Frames[8].transform.position = new Vector3(Frames[0].transform.position.x + 4.1f, Frames[0].transform.position.y - pY1 - 2);
        Frames[9].transform.position = new Vector3(Frames[0].transform.position.x + pX1, Frames[0].transform.position.y - pY1); // 2, 4, 6 box

        // Corner pieces 10 and 11 are cloned every 2 units along the top and left edges, and the
        // thin dividers 12 and 13 are stretched over the full height or width; the last block is
        // skipped so no divider falls on the outer edge.
        Frames[10].transform.position = new Vector3(Reg.CellsOffX - Reg.CellSize / 2, Reg.CellsOffY + Reg.CellSize / 2);
        Frames[11].transform.position = new Vector3(Reg.CellsOffX - Reg.CellSize / 2, Reg.CellsOffY + Reg.CellSize / 2);

        for (int i = 0; i < blocks_x; i++)
        {
            Instantiate(Frames[10], CellsField.transform).transform.position = new Vector2(Frames[10].transform.position.x + (i + 1) * 2, Frames[10].transform.position.y);
            if (i != blocks_x - 1)
            {
                SpriteRenderer sr = Instantiate(Frames[12], CellsField.transform);
                sr.transform.position = new Vector2(Frames[10].transform.position.x + (i + 1) * 2, Frames[10].transform.position.y);
                sr.transform.localScale = new Vector2(0.04f, blocks_y * 5);
            }
        }

        for (int i = 0; i < blocks_y; i++)
        {
            Instantiate(Frames[11], CellsField.transform).transform.position = new Vector2(Frames[10].transform.position.x, Frames[10].transform.position.y - (i + 1) * 2);
            if (i != blocks_y - 1)
            {
                SpriteRenderer sr = Instantiate(Frames[13], CellsField.transform);
                sr.transform.position = new Vector2(Frames[10].transform.position.x, Frames[10].transform.position.y - (i + 1) * 2);
                sr.transform.localScale = new Vector2(blocks_x * 5, 0.04f);
            }
        }

        // Draws the clues and cell sprites for the first colour; CurrentColor is still 0 here, so
        // any non-zero SceneColors[0] passes SetColor's early return.
        SetColor(SceneColors[0], true);

        if (Reg.ExpertMode)
        {
            foreach (SpriteButtonBuff buff in Buffs) buff.Recharge();
        }

        // Show re-collects renderers so that the cells, digits and frames created above fade in
        // too; input is enabled only after everything exists.
        Show();
        Interactive = true;

        CreateRewards();
        Invoke("ShowHelp", 0.5f);
    }

    //-----------------------------------------------------------------------------------------------
    public int ColorsCount
    {
        get { return SceneColors.Count; }
    }
    //-----------------------------------------------------------------------------------------------
    void CreateRewards()
    {
        // Each reward kind recurs about every dist cells, with its first due at half that
        // distance; at most one reward is set per cell, checked in priority order 5,4,3,2,1.
        // Trace: index 2 reaches k2 = 2 and gets 4 (coins), moving k2 to 7 or 8; index 5 gets 3;
        // index 7 gets 2, and if k2 is also 7 it is deferred to index 8.
        int dist_1 = 20;
        int dist_2 = 5;
        int dist_3 = 10;
        int dist_4 = 15;
        int dist_5 = 23;

        int k1 = dist_1 / 2;
        int k2 = dist_2 / 2;
        int k3 = dist_3 / 2;
        int k4 = dist_4 / 2;
        int k5 = dist_5 / 2;

        Rewards = new int[Reg.Matrix_X * Reg.Matrix_Y];
        for (int i = 0; i < Rewards.Length; i++)
        {
            int next = 0;

            if (i >= k5)
            {
                // MyRandom(2) returns 0 or 1, adding one cell of jitter to the next due index.
                k5 = i + dist_5 + MyRandom(2);
                next = 1;
            }
            else if (i >= k4)
            {
                k4 = i + dist_4 + MyRandom(2);
                next = 2;
            }
            else if (i >= k3)
            {
                k3 = i + dist_3 + MyRandom(2);
                next = 3;
            }
            else if (i >= k2)
            {
                k2 = i + dist_2 + MyRandom(2);
                next = 4;
            }
            else if (i >= k1)
            {
                k1 = i + dist_1 + MyRandom(2);
                next = 5;
            }

            Rewards[i] = next;
        }
    }
    //-----------------------------------------------------------------------------------------------
    private void ShowHelp()
    {
        // Help window only appears when LevelToLoad equals LevelCurrent and is level 1 or 2; the
        // help page index is the level minus 1.
        int _id = (Reg.LevelToLoad == Reg.LevelCurrent && Reg.LevelToLoad < 3) ? Reg.LevelToLoad - 1 : -1;
        if (_id >= 0) Instantiate(Resources.Load<WHelp>("WindowHelp"), transform).Run(_id);
    }
    //-----------------------------------------------------------------------------------------------
    private void Show()
    {
        // Fades all child renderers from 0 to 1 through SetAlpha, which leaves ShowGroup[0]
        // untouched.
        Hidden = false;
        ShowGroup = GetComponentsInChildren<Renderer>();
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", Reg.BlendDuration, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetAlpha"));
    }

    /// <summary>
    /// Fades only the grid, including its first renderer, then deactivates CellsField; the flag
    /// makes repeated calls no-ops.
    /// </summary>
    private void HideCellsField(float _duration, bool _update = true)
    {
        if (HiddenCellsField) return;
        HiddenCellsField = true;
        if (_update) ShowGroup = CellsField.GetComponentsInChildren<Renderer>();
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", _duration, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetAlphaFirst", "oncomplete", new System.Action<int>((x) => { CellsField.SetActive(false); })));
    }

    /// <summary>
    /// Fades the whole screen out through SetAlpha; a second call is ignored once Hidden is set.
    /// </summary>
    private void Hide(float _duration, bool _update = true)
    {
        if (Hidden) return;
        Hidden = true;
        if (_update) ShowGroup = GetComponentsInChildren<Renderer>();
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", _duration, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetAlpha"));
    }

    private void SetAlpha(float _alpha)
    {
        SetAlphaEx(_alpha, 1);
    }

    private void SetAlphaFirst(float _alpha)
    {
        SetAlphaEx(_alpha, 0);
    }

    /// <summary>
    /// Keeps each renderer's RGB and replaces only alpha, on _Color or else _TintColor; renderers
    /// with neither are skipped. Reading Renderer.material gives each renderer its own material
    /// instance.
    /// </summary>
    private void SetAlphaEx(float _alpha, int _first)
    {
        for (int i = _first; i < ShowGroup.Length; i++)
        {
            Renderer rend = ShowGroup[i];
            if (rend.material.HasProperty("_Color")) rend.material.color = new Color(rend.material.color.r, rend.material.color.g, rend.material.color.b, _alpha);
            else if (rend.material.HasProperty("_TintColor"))
            {
                Color col = rend.material.GetColor("_TintColor");
                rend.material.SetColor("_TintColor", new Color(col.r, col.g, col.b, _alpha));
            }
        }
    }
//-----------------------------------------------------------------------------------------------
    private void CheckMouseDown()
    {
        // Any click outside the grid cancels an armed hammer or area buff and does nothing else;
        // IsCursorOut also drops an active chain.
        if (IsCursorOut())
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) ClearBuffCalls();
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Pressing the second button while one is held cancels the chain, so a drag with both
            // buttons opens nothing.
            if (RightMousePressed)
            {
                BreakChain();
            }
            else
            {
                LeftMousePressed = true;
                // Reg.MousePoint is in cell coordinates; the cast truncates to the cell under the
                // cursor, which becomes the chain's fixed start.
                Reg.ChainFirst = Cells[(int)Reg.MousePoint.x, (int)Reg.MousePoint.y];
            }
        }

        if (Input.GetMouseButtonDown(1))
        {
            // A right press always disarms a pending buff before any chain handling.
            ClearBuffCalls();

            if (LeftMousePressed)
            {
                BreakChain();
            }
            else if (MouseNormal)
            {
                RightMousePressed = true;
                Reg.ChainFirst = Cells[(int)Reg.MousePoint.x, (int)Reg.MousePoint.y];
            }
        }
    }
//-----------------------------------------------------------------------------------------------
    private void CheckMouseUp()
    {
        // Releases outside the grid are ignored; the chain was already broken by IsCursorOut.
        if (IsCursorOut()) return;

        // RunBuffCalls runs first: if a hammer or area buff is armed, the release applies it at
        // the cursor and the left chain is not opened.
        if (Input.GetMouseButtonUp(0) && !RunBuffCalls())
        {
            if (LeftMousePressed)
            {
                // A left chain opens with the colour action only in normal mouse mode; the chain
                // state is passed by value because the coroutine outlives the next drag, which
                // rewrites the Reg chain fields.
                StartCoroutine(OpenChain(Reg.ChainFirst.x, Reg.ChainFirst.y, Reg.dx, Reg.dy, Reg.ChainLength, LeftMousePressed && MouseNormal));
                HideChain();
            }
            LeftMousePressed = false;
        }

        if (Input.GetMouseButtonUp(1) && MouseNormal)
        {
            if (RightMousePressed)
            {
                // LeftMousePressed is always false here (a left release clears it and a second
                // press breaks the chain), so right chains open with the non-colour action.
                StartCoroutine(OpenChain(Reg.ChainFirst.x, Reg.ChainFirst.y, Reg.dx, Reg.dy, Reg.ChainLength, LeftMousePressed));
                HideChain();
            }
            RightMousePressed = false;
        }
    }
//-----------------------------------------------------------------------------------------------
    private void LevelDataRead(int _num)
    {
        // The matrix's first index is the column (x) and the second the row (y); the dimensions
        // come from its upper bounds.
        Config.ReadLevelTmx(_num);
        Reg.Matrix = Config.Matrix;
        SceneColors = Config.SceneColors;
        Reg.Matrix_X = Reg.Matrix.GetUpperBound(0) + 1;
        Reg.Matrix_Y = Reg.Matrix.GetUpperBound(1) + 1;
        SceneColors.Sort();
    }
//-----------------------------------------------------------------------------------------------
    private void LevelCreate()
    {
        // Cell (i, j) is placed CellSize per step right of CellsOffX and down from CellsOffY, so
        // row 0 is the top row.
        Cells = new Cell[Reg.Matrix_X, Reg.Matrix_Y];
        DigitsCols = new Digit[Reg.Matrix_X][];
        DigitsRows = new Digit[Reg.Matrix_Y][];

        for (int i = 0; i < Reg.Matrix_X; i++)
        {
            for (int j = 0; j < Reg.Matrix_Y; j++)
            {
                Cell cell_instance = (i == 0 && j == 0) ? originalCell : Instantiate(originalCell, CellsField.transform);
                cell_instance.gameObject.layer = 0;
                cell_instance.SetCell(i, j, Reg.Matrix[i, j]);
                float x = Reg.CellSize * i + Reg.CellsOffX;
                float y = -(Reg.CellSize * j) + Reg.CellsOffY;
                cell_instance.transform.position = new Vector2(x, y);
                Cells[i, j] = cell_instance;
            }
        }

        // Column clues stack upward from the grid top: run j sits at CellsOffY + (j + 1) * 0.6 *
        // CellSize + 0.3 * CellSize, so run 0 (the lowest run) is nearest the grid; each digit
        // gets its run length as sprite and its colour.
        for (int i = 0; i < DigitsCols.Length; i++)
        {
            List<Vector2> DigitsOnCol = GetDigitsCol(i);
            DigitsCols[i] = new Digit[DigitsOnCol.Count];
            for (int j = 0; j < DigitsOnCol.Count; j++)
            {
                DigitsCols[i][j] = Instantiate<Digit>(chain[0], CellsField.transform);
                DigitsCols[i][j].SetPos(Reg.CellsOffX + i * Reg.CellSize, Reg.CellsOffY + (j + 1) * Reg.CellSize * 0.6f + Reg.CellSize * 0.3f);
                DigitsCols[i][j].SetSprite(chainDigit[(int)DigitsOnCol[j].y]);
                DigitsCols[i][j].SetColor((int)DigitsOnCol[j].x);
            }
        }

        // Row clues stack leftward from the grid edge in the same way, with run 0 (the rightmost
        // run) nearest the grid.
        for (int i = 0; i < DigitsRows.Length; i++)
        {
            List<Vector2> DigitsOnRow = GetDigitsRow(i);
            DigitsRows[i] = new Digit[DigitsOnRow.Count];
            for (int j = 0; j < DigitsOnRow.Count; j++)
            {
                DigitsRows[i][j] = Instantiate<Digit>(chain[0], CellsField.transform);
                DigitsRows[i][j].SetPos(Reg.CellsOffX - (j + 1) * Reg.CellSize * 0.6f - Reg.CellSize * 0.3f, Reg.CellsOffY - (i) * Reg.CellSize);
                DigitsRows[i][j].SetSprite(chainDigit[(int)DigitsOnRow[j].y]);
                DigitsRows[i][j].SetColor((int)DigitsOnRow[j].x);
            }
        }

        // The chain pool is cloned after the clue digits, from the same template.
        for (int i = 1; i < Reg.ChainMax; i++) chain[i] = Instantiate(chain[0], CellsField.transform);
    }
    //-----------------------------------------------------------------------------------------------
    private List<Vector2> GetDigitsCol(int _x)
    {
        // Run-length encodes one column from bottom to top as (colour, length) pairs, skipping
        // colour 0. Trace for rows 0..3 = [0,2,2,3]: j=3 starts a run of 3; j=2 closes it as (3,1)
        // and starts 2; j=0 closes (2,2); the final 0 adds nothing, giving [(3,1),(2,2)].
        List<Vector2> Result = new List<Vector2>();
        int count = 0;
        int value = 0;

        for (int j = Reg.Matrix_Y - 1; j >= 0; j--)
        {
            count++;
            if (value != Reg.Matrix[_x, j])
            {
                if (value != 0) Result.Add(new Vector2(value, count));
                value = Reg.Matrix[_x, j];
                count = 0;
            }
        }
        // The pre-increment counts the last cell of a run that reaches row 0, which the loop never
        // closes.
        if (value != 0) Result.Add(new Vector2(value, ++count));

        return Result;
    }
    //-----------------------------------------------------------------------------------------------
    private List<Vector2> GetDigitsRow(int _y)
    {
        // Same encoding as GetDigitsCol for a row, scanning from the rightmost column to column 0.
        List<Vector2> Result = new List<Vector2>();
        int count = 0;
        int value = 0;

        for (int i = Reg.Matrix_X - 1; i >= 0; i--)
        {
            count++;
            if (value != Reg.Matrix[i, _y])
            {
                if (value != 0) Result.Add(new Vector2(value, count));
                value = Reg.Matrix[i, _y];
                count = 0;
            }
        }
        if (value != 0) Result.Add(new Vector2(value, ++count));

        return Result;
    }
//-----------------------------------------------------------------------------------------------
    private bool IsCursorOut()
    {
        // Besides reporting an outside cursor, this breaks any chain in progress, so dragging off
        // the grid always cancels the drag.
        if (Reg.MousePoint.x < 0 || Reg.MousePoint.y < 0 || Reg.MousePoint.x >= Reg.Matrix_X || Reg.MousePoint.y >= Reg.Matrix_Y)
        {
            if (Reg.ChainLength != 0) BreakChain();
            return true;
        }
        return false;
    }
    //-----------------------------------------------------------------------------------------------
    private void ShowChain()
    {
        // Rebuilds the chain only when its length changes; a chain must stay on one row or one
        // column, and any diagonal drag breaks it.
        if (IsCursorOut()) return;
        if (!LeftMousePressed && !RightMousePressed) return;

        Reg.dx = 0;
        Reg.dy = 0;

        Reg.ChainLast = Cells[(int) Reg.MousePoint.x, (int) Reg.MousePoint.y];
        if (Reg.ChainFirst != null && Reg.ChainLast != null) // set ChainLength
        {
            if (Reg.ChainFirst.x == Reg.ChainLast.x)
            {
                // Length is signed while the direction is chosen (dy = 1 downward, -1 upward),
                // then made positive below; when start and end are the same cell it is 0.
                Reg.ChainLength = Reg.ChainLast.y - Reg.ChainFirst.y;
                Reg.dy = (Reg.ChainLength > 0) ? 1 : - 1;
            }
            else if (Reg.ChainFirst.y == Reg.ChainLast.y)
            {
                Reg.ChainLength = Reg.ChainLast.x - Reg.ChainFirst.x;
                Reg.dx = (Reg.ChainLength > 0) ? 1 : -1;
            }
            else BreakChain();
        }
        Reg.ChainLength = Mathf.Abs(Reg.ChainLength);

        if (Reg.ChainLengthPrev != Reg.ChainLength)
        {
            Reg.ChainLengthPrev = Reg.ChainLength;

            if (Reg.ChainLength == 0)
            {
                HideChain();
            }
            else if (Reg.ChainLength > 0)
            {
                Reg.PlaySound("snd_click_cell");

                for (int i = 0; i < chain.Length; i++)
                {
                    // Cells 0..ChainLength of the pool are placed from the start cell in the drag
                    // direction; the rest of the pool is hidden.
                    if (i <= Reg.ChainLength)
                    {
                        SetChainPos(i, Reg.ChainFirst.x + i * Reg.dx, Reg.ChainFirst.y + i * Reg.dy);
                        // The chain shows the current colour only for a left drag in normal mode,
                        // otherwise colour 0.
                        chain[i].SetColor(LeftMousePressed && MouseNormal ? CurrentColor : 0);
                        chain[i].SetActive(true);
                    }
                    else chain[i].SetActive(false);
                }
            }
        }
    }
    //-----------------------------------------------------------------------------------------------
    private void BreakChain()
    {
        // Clears the shared chain state and both button flags, so the following release opens
        // nothing.
        Reg.ChainLast = null;
        Reg.ChainFirst = null;
        Reg.dy = Reg.dx = Reg.ChainLength = 0;
        LeftMousePressed = RightMousePressed = false;
        HideChain();
    }
    //-----------------------------------------------------------------------------------------------
    private void HideChain(int length = 0)
    {
        foreach (Digit digit in chain) digit.SetActive(false);
    }
    //-----------------------------------------------------------------------------------------------
    private IEnumerator OpenChain(int _x, int _y, int _dx, int _dy, int _length, bool _is_left)
    {
        // Opens the chain's cells one at a time, 0.015 s apart after the first, and only after all
        // are open runs the line checks for each cell, so a line crossed several times is judged
        // on its final state.
        for (int i = 0; i <= _length; i++)
        {
            int col = _x + i * _dx;
            int row = _y + i * _dy;
            CheckClick(col, row, _is_left, false);
            if (i > 0) yield return new WaitForSeconds(0.015f);
        }

        for (int i = 0; i <= _length; i++)
        {
            int col = _x + i * _dx;
            int row = _y + i * _dy;
            CheckCompleteCross(col, row);
        }

        // The colour check runs once per chain, after all strikes.
        if (CheckCompleteColor()) ChangeColor();
    }
    //-----------------------------------------------------------------------------------------------
    private void CheckClick(int _col, int _row, bool _is_left, bool _play_sound)
    {
        // Cell.OpenCell returns a reward; each positive one takes the next Rewards entry until the
        // schedule runs out. Codes 1-3 fly a token to Buffs[2], [1] and [0], 4 adds coins and 5
        // shows a random CATCH1..CATCH10 message.
        int reward = Cells[_col, _row].OpenCell(CurrentColor, _is_left, false);
        if (reward > 0 && CounterCells < Rewards.Length)
        {
            switch (Rewards[CounterCells++])
            {
                case 1: AddToken(Cells[_col, _row].transform.position, 2); break;
                case 2: AddToken(Cells[_col, _row].transform.position, 1); break;
                case 3: AddToken(Cells[_col, _row].transform.position, 0); break;
                case 4: AddCoins(Cells[_col, _row].transform.position); break;
                case 5: Message(Cells[_col, _row].transform.position.x, Cells[_col, _row].transform.position.y, Loc.GetString("CATCH" + (1 + MyRandom(10))), false, FlyingMessage.Size.Nrm); break;
            }
        }
    }
    //-----------------------------------------------------------------------------------------------
    private void FillCompletedCol(int _col)
    {
        // Gives every still-closed cell of a finished column the current colour sprite with the
        // same flag SetColor passes for lines that have no clue of that colour.
        for (int y = 0; y < Reg.Matrix_Y; y++)
        {
            Cell _cell = Cells[_col, y];
            if (!_cell.IsOpened) _cell.SetSpriteByColorId(CurrentColor, true);
        }
    }
    //-----------------------------------------------------------------------------------------------
    private void FillCompletedRow(int _row)
    {
        for (int x = 0; x < Reg.Matrix_X; x++)
        {
            Cell _cell = Cells[x, _row];
            if (!_cell.IsOpened) _cell.SetSpriteByColorId(CurrentColor, true);
        }
    }
    //-----------------------------------------------------------------------------------------------
    private bool StrikeDigitsAndCheckCompleteCol(int _col)
    {
        // Rebuilds this column's runs from the cells as (colour, length, opened) in the same
        // bottom-to-top order as GetDigitsCol, so while each cell's ColorId matches the matrix,
        // run i lines up with DigitsCols[_col][i].
        List<Vector3> DigitsListIndex = new List<Vector3>();
        int count = 0;
        int opened = 0;
        bool result = true;

        for (int j = Reg.Matrix_Y - 1; j > 0; j--)
        {
            count++;
            if (Cells[_col, j].IsOpened) opened++;
            // A colour change between row j and row j-1 closes the run ending at j; counts reset
            // even after an empty run so the next run starts from zero.
            if (Cells[_col, j].ColorId != Cells[_col, j - 1].ColorId)
            {
                if (Cells[_col, j].ColorId != 0) DigitsListIndex.Add(new Vector3(Cells[_col, j].ColorId, count, opened));
                count = opened = 0;
            }
        }

        // Row 0 has no neighbour above, so its run is closed here.
        if (Cells[_col, 0].ColorId != 0)
        {
            count++;
            if (Cells[_col, 0].IsOpened) opened++;
            DigitsListIndex.Add(new Vector3(Cells[_col, 0].ColorId, count, opened));
        }

        // A run of the current colour is done when every cell in it is open; any unfinished one
        // makes the result false, and a column with no run of the current colour returns true.
        for (int i = 0; i < DigitsListIndex.Count; i++)
        {
            Vector3 item = DigitsListIndex[i];
            if (item.x == CurrentColor)
            {
                if (item.y == item.z) // check complete if y = z
                {
                    if (!Reg.ExpertMode) DigitsCols[_col][i].SetStrike(true);
                }
                else result = false;
            }
        }

        // In expert mode no clue is struck until every current-colour run in the line is done; in
        // normal mode each finished run is struck at once.
        if (result && Reg.ExpertMode)
        {
            for (int i = 0; i < DigitsListIndex.Count; i++)
                if (DigitsListIndex[i].x == CurrentColor) DigitsCols[_col][i].SetStrike(true);
        }

        return result;
    }
    //-----------------------------------------------------------------------------------------------
    private bool StrikeDigitsAndCheckCompleteRow(int _row)
    {
        // Row version of the column check: runs are rebuilt from right to left so run i lines up
        // with DigitsRows[_row][i].
        List<Vector3> DigitsListIndex = new List<Vector3>();
        int count = 0;
        int opened = 0;
        bool result = true;

        for (int i = Reg.Matrix_X - 1; i > 0; i--)
        {
            count++;
            if (Cells[i, _row].IsOpened) opened++;
            if (Cells[i, _row].ColorId != Cells[i - 1, _row].ColorId)
            {
                if (Cells[i, _row].ColorId != 0) DigitsListIndex.Add(new Vector3(Cells[i, _row].ColorId, count, opened));
                count = opened = 0;
            }
        }

        if (Cells[0, _row].ColorId != 0)
        {
            count++;
            if (Cells[0, _row].IsOpened) opened++;
            DigitsListIndex.Add(new Vector3(Cells[0, _row].ColorId, count, opened));
        }

        for (int i = 0; i < DigitsListIndex.Count; i++)
        {
            Vector3 item = DigitsListIndex[i];
            if (item.x == CurrentColor)
            {
                if (item.y == item.z) // check complete if y = z
                {
                    if (!Reg.ExpertMode) DigitsRows[_row][i].SetStrike(true);
                }
                else result = false;
            }
        }

        if (result && Reg.ExpertMode)
        {
            for (int i = 0; i < DigitsListIndex.Count; i++)
                if (DigitsListIndex[i].x == CurrentColor) DigitsRows[_row][i].SetStrike(true);
        }

        return result;
    }
    //-----------------------------------------------------------------------------------------------
    private void SetMarkersActive(bool _act)
    {
        // Markers 0 and 1 are not toggled; only the cursor-following markers 2 to 6 are.
        for (int i = 2; i < 7; i++) Markers[i].SetActive(_act);
    }
    //-----------------------------------------------------------------------------------------------
    private void CheckCompleteCross(int _col, int _row)
    {
        // Both lines are checked before either is filled, so filling one cannot change the other's
        // result.
        bool is_strike_col = StrikeDigitsAndCheckCompleteCol(_col);
        bool is_strike_row = StrikeDigitsAndCheckCompleteRow(_row);

        if (is_strike_col) FillCompletedCol(_col);
        if (is_strike_row) FillCompletedRow(_row);
    }
    //-----------------------------------------------------------------------------------------------
    private bool CheckCompleteColor()
    {
        // True when no unstruck digit of the current colour remains in any line, which is also the
        // case when that colour has no clues.
        foreach (Digit[] DigitsOnCol in DigitsCols) foreach (Digit digit in DigitsOnCol) if (digit.ColorIndex == CurrentColor && !digit.IsStriked) return false;           // is all colors on column completed
        foreach (Digit[] DigitsOnRow in DigitsRows) foreach (Digit digit in DigitsOnRow) if (digit.ColorIndex == CurrentColor && !digit.IsStriked) return false;           // is all colors on row completed
        return true;
    }
    //-----------------------------------------------------------------------------------------------
    private void SetChainPos(int _id, float _x, float _y)
    {
        // The pool entry at position _id gets sprite _id + 1, the same sprite a clue run of that
        // length uses.
        chain[_id].GetComponent<SpriteRenderer>().sprite = chainDigit[_id + 1];
        chain[_id].GetComponent<SpriteRenderer>().transform.position = new Vector3(Reg.CellsOffX + Reg.CellSize * _x, Reg.CellsOffY - Reg.CellSize * _y, 1);
    }
    //--------------------------------------------------------
    public void SetColor(int _color, bool _instant = false, bool _restart = false)
    {
        // Switching colour re-stacks the clues: each line shows only its digits of the new colour,
        // packed from the grid edge, and hides the rest. Example: a column with runs [(3,1),(2,2)]
        // and colour 2 hides the first digit and puts the second at CellsOffY + 0.55 * CellSize +
        // 0.45 * CellSize, one cell above the top row.
        List<int> DigitsCols_EmptyIndexes = new List<int>();
        List<int> DigitsRows_EmptyIndexes = new List<int>();

        // A repeat of the same colour does nothing unless _restart forces the refresh.
        if (CurrentColor == _color && !_restart) return;
        CurrentColor = _color;

        int DigitsTempIndexCounter = 0;

        for (int i = 0; i < DigitsCols.Length; i++)
        {
            foreach (Digit digit in DigitsCols[i])
            {
                if (digit.ColorIndex == CurrentColor) 
                {
                    DigitsTempIndexCounter++;
                    digit.Show(digit.BaseX, Reg.CellsOffY + DigitsTempIndexCounter * Reg.CellSize * 0.55f + Reg.CellSize * 0.45f);
                }
                else if (digit.gameObject.activeSelf) digit.Hide(digit.BaseX, Reg.CellsOffY + Reg.CellSize);
            }
            // Lines with no clue of the new colour are recorded, and closed cells in those columns
            // or rows are flagged when their sprites are redrawn below.
            if (DigitsTempIndexCounter == 0) DigitsCols_EmptyIndexes.Add(i);
            DigitsTempIndexCounter = 0;
        }

        for (int i = 0; i < DigitsRows.Length; i++)
        {
            foreach (Digit digit in DigitsRows[i])
            {
                if (digit.ColorIndex == CurrentColor)
                {
                    DigitsTempIndexCounter++;
                    digit.Show(Reg.CellsOffX - DigitsTempIndexCounter * Reg.CellSize * 0.55f - Reg.CellSize * 0.45f, digit.BaseY);
                }
                else if (digit.gameObject.activeSelf) digit.Hide(Reg.CellsOffX - Reg.CellSize, digit.BaseY);
            }
            if (DigitsTempIndexCounter == 0) DigitsRows_EmptyIndexes.Add(i);
            DigitsTempIndexCounter = 0;
        }

        foreach (Cell cell in Cells)
        {
            if (!cell.IsOpened) cell.SetSpriteByColorId(CurrentColor, DigitsCols_EmptyIndexes.IndexOf(cell.x) != -1 || DigitsRows_EmptyIndexes.IndexOf(cell.y) != -1);
        }
        // Stopping first keeps tweens from a fast sequence of colour changes from overlapping on
        // the markers.
        for (int i = 0; i < 4; i++)
        {
            iTween.Stop(Markers[i].gameObject);
            iTween.ColorTo(Markers[i].gameObject, Reg.Colors[CurrentColor], Reg.WheelDuration * 0.15f);
        }
        iTween.ColorTo(Markers[6].gameObject, Reg.Colors[CurrentColor], Reg.WheelDuration * 0.15f);
    }
    //-----------------------------------------------------------------------------------------------
    private void ChangeColor()
    {
        // PressNextButton reporting true means another colour remains; otherwise the level is
        // complete and the summary opens as finished.
        if (Wheel.PressNextButton(CurrentColor))
        {
            Message(0, 0, Loc.GetString("COMPLETE_COLOR"), false, FlyingMessage.Size.Big);
            Reg.PlaySound("snd_token");
            return;
        }

        Message(0, 0, Loc.GetString("COMPLETE_LEVEL"), false, FlyingMessage.Size.Big);
        OpenSummary(true);
    }
//-----------------------------------------------------------------------------------------------
    private void Message(float _x, float _y, string _txt, bool _ico_vis, FlyingMessage.Size _type)
    {
        // Only the Nrm and Big sizes are handled; any other size shows nothing.
        switch (_type)
        {
            case FlyingMessage.Size.Nrm: Instantiate(MessageFlying, transform).Launch(_x, _y, _txt, _ico_vis); break;
            case FlyingMessage.Size.Big: Instantiate(MessageFlying, transform).LaunchBig(_x, _y, _txt, _ico_vis); break;
        }
    }
    /// <summary>
    /// The prefab is loaded from Resources on each call; the action is handed to the token along
    /// with its destination.
    /// </summary>
    private void FlyToken(Vector2 _src, Vector2 _dest, Sprite _sprite, System.Action action)
    {
        FlyingToken curToken = (Instantiate(Resources.Load("FlyingToken")) as GameObject).GetComponent<FlyingToken>();
        curToken.sprite.sprite = _sprite;
        curToken.transform.position = _src;
        curToken.action = action;
        curToken.Go(_dest);
    }

    private void AddToken(Vector2 _pos, int _type)
    {
        // _type 0-2 selects both the buff the token flies to and the buff whose ChargeBoost runs.
        System.Action[] action = { () => { Buffs[0].ChargeBoost(); }, () => { Buffs[1].ChargeBoost(); }, () => { Buffs[2].ChargeBoost(); }, };
        FlyToken(_pos, Buffs[_type].transform.position, Buffs[_type].GetSprite.sprite, action[_type]);
    }

    private void AddCoins(Vector2 _src)
    {
        // The total changes at once, while the label counts up from the old value to the new one
        // over 0.5 s through SetCoins.
        CounterCoins += Reg.CoinsInc;
        iTween.ValueTo(gameObject, iTween.Hash("from", CounterCoins - Reg.CoinsInc, "to", CounterCoins, "time", 0.5, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetCoins"));
        Message(_src.x, _src.y, Reg.CoinsInc.ToString(), true, FlyingMessage.Size.Nrm);
    }

    private void SetCoins(float _value)
    {
        coinsLabel.text = Mathf.RoundToInt(_value).ToString();
    }
//-----------------------------------------------------------------------------------------------
    private void BuffEye()
    {
        // Picks up to UpBuffs[0] + 1 different random closed cells of the current colour and sends
        // a token to each; a cell is opened and checked in the token's callback, and CurrentColor
        // is read when the callback runs. Fewer candidates end the loop early.
        CounterHints = 1;
        Reg.PlaySound("snd_bonus_eye");

        Points = new List<Point>();
        foreach (Cell cell in Cells) if (cell.ColorId == CurrentColor && !cell.IsOpened)  Points.Add(new Point(cell.x, cell.y));

        for (int i = 0; i < Reg.UpBuffs[0] + 1; i++)
        {
            if (Points.Count == 0) break;
            Point _point = Points[MyRandom(Points.Count)];
            Points.Remove(_point);
            Cell cell = Cells[_point.x, _point.y];
            // cell is declared inside the loop, so each callback captures its own cell.
            FlyToken(Buffs[0].transform.position, cell.transform.position, Buffs[0].GetSprite.sprite, () => { OpenCellByBuff(cell, CurrentColor); ParticlesSplash(cell.transform.position); });
        }

        Buffs[0].Recharge();
    }
//-----------------------------------------------------------------------------------------------
    private void BuffHammer()
    {
        // Strikes the 3x3 block around the cursor, clipped to the grid; the first strike always
        // hits the cursor cell, which is Points[0], and further strikes take random remaining
        // cells, up to UpBuffs[1] + 1 in all.
        CounterHints = 1;
        Reg.PlaySound("snd_bonus_hammer");
        ClearBuffCalls();

        int x1 = (int)Reg.MousePoint.x;
        int y1 = (int)Reg.MousePoint.y;

        Points = new List<Point>();
        for (int i = 0; i < 9; i++)
        {
            Point _p2 = new Point(x1 + PointsAdd[i].x, y1 + PointsAdd[i].y);
            if (_p2.x >= 0 && _p2.x < Reg.Matrix_X && _p2.y >= 0 && _p2.y < Reg.Matrix_Y) Points.Add(new Point(_p2.x, _p2.y));
        }

        for (int i = 0; i < Reg.UpBuffs[1] + 1; i++)
        {
            Point _p1 = (i == 0) ? Points[0] : Points[MyRandom(Points.Count)];
            Points.Remove(_p1);

            Animator _anim = Instantiate(Resources.Load<Animator>("AnimFlash"), transform);
            _anim.GetComponent<SpriteRenderer>().color = Reg.ColorsFlash[i];
            // The flash drops from y = 3 to the cell over 0.2 s, opens and checks that cell on
            // arrival, and is destroyed after 0.55 s.
            _anim.transform.position = new Vector2(Cells[_p1.x, _p1.y].transform.position.x, 3);

            iTween.MoveTo(_anim.gameObject, iTween.Hash("position", Cells[_p1.x, _p1.y].transform.position, "time", 0.2f, "easetype", iTween.EaseType.easeInExpo, "oncomplete", new System.Action<Point>((Point _p2) => { ParticlesSplash(Cells[_p1.x, _p1.y].transform.position); OpenCellByBuff(Cells[_p1.x, _p1.y], CurrentColor); })));
            Destroy(_anim.gameObject, 0.55f);
        }

        Buffs[1].Recharge();
    }

    private void BuffHammerSelect()
    {
        // Only arms the hammer; it strikes at the cursor on the next left release inside the grid,
        // via RunBuffCalls.
        BonusHammer = true;
        Reg.SetCursor(Reg.SystemCursor, 2);
        ShowPopup(Loc.GetString("BONUS_HAMMER"));
    }
//-----------------------------------------------------------------------------------------------
    private void BuffArea()
    {
        // Opens a shape around the cursor at once: a plus of 5 cells, a 3x3 of 9 at upgrade level
        // 1, or 13 cells adding the cells two steps away at level 2 or above; offsets outside the
        // grid are skipped.
        CounterHints = 1;
        ClearBuffCalls();
        Points = new List<Point>();

        int x1 = (int)Reg.MousePoint.x;
        int y1 = (int)Reg.MousePoint.y;

        int _len = Reg.UpBuffs[2] > 1 ? 13 : Reg.UpBuffs[2] > 0 ? 9 : 5;
        for (int i = 0; i < _len; i++)
        {
            Point _p2 = new Point(x1 + PointsAdd[i].x, y1 + PointsAdd[i].y);
            Points.Add(new Point(_p2.x, _p2.y));
        }

        Reg.PlaySound("snd_bonus_area");
        ParticlesFireRing(Cells[x1, y1].transform.position);
        Points.ForEach(p =>
        {
            if (p.x >= 0 && p.x < Reg.Matrix_X && p.y >= 0 && p.y < Reg.Matrix_Y)
            {
                Cells[p.x, p.y].OpenCell(CurrentColor, true, true);
                CheckCompleteCross(p.x, p.y);
                ParticlesSplash(Cells[p.x, p.y].transform.position);
            }
        });
        // The colour check runs once after the whole area is opened.
        if (CheckCompleteColor()) ChangeColor();
        Buffs[2].Recharge();
    }

    private void BuffAreaSelect()
    {
        BonusArea = true;
        Reg.SetCursor(Reg.SystemCursor, 3);
        ShowPopup(Loc.GetString("BONUS_AREA"));
    }
//-----------------------------------------------------------------------------------------------
    private void OpenCellByBuff(Cell _cell, int _color)
    {
        // Same open, line check and colour check that a chain does, for one cell.
        _cell.OpenCell(_color, true, true);
        CheckCompleteCross(_cell.x, _cell.y);
        if (CheckCompleteColor()) ChangeColor();
    }
//-----------------------------------------------------------------------------------------------
    public void AddMistake()
    {
        // The sound always plays, but in cheat mode nothing is counted.
        Reg.PlaySound("snd_mistake");
        if (Cheater) return;
        CounterMists = 1;
        Mistakes.AddMistake();
    }
//-----------------------------------------------------------------------------------------------
    public void TooManyMistakes()
    {
        // Ends the level as not finished, which CalcStars turns into 0 stars.
        OpenSummary(false);
    }
//-----------------------------------------------------------------------------------------------
    private void ShowPopup(string _text)
    {
        // The popup is found by name on first use; stopping its tween first lets show and hide
        // interrupt each other.
        if (Popup == null) Popup = GameObject.Find("Popup");
        Popup.GetComponentInChildren<TextMesh>().text = _text;
        iTween.Stop(Popup);
        iTween.MoveTo(Popup, iTween.Hash("y", 3.3, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
    }

    private void HidePopup()
    {
        if (Popup == null) Popup = GameObject.Find("Popup");
        iTween.Stop(Popup);
        iTween.MoveTo(Popup, iTween.Hash("y", 4.4, "time", 1.0, "easetype", iTween.EaseType.easeOutBack));
    }

    /// <summary>
    /// The hammer takes precedence over the area buff; both cancel the chain. When neither is
    /// armed, every left release also clears the popup and resets the cursor.
    /// </summary>
    private bool RunBuffCalls()
    {
        if (BonusHammer)
        {
            BreakChain();
            BuffHammer();
            return true;
        }

        if (BonusArea)
        {
            BreakChain();
            BuffArea();
            return true;
        }

        ClearBuffCalls();
        return false;
    }

    private void ClearBuffCalls()
    {
        BonusHammer = BonusArea = false;
        HidePopup();
        // Cursor index 0 is normal mode and 1 the alternate mode; the buff cursors use 2 and 3.
        Reg.SetCursor(Reg.SystemCursor, MouseNormal ? 0 : 1);
    }
//-----------------------------------------------------------------------------------------------
    public void MouseSwitch()
    {
        MouseNormal = !MouseNormal;
        Reg.SetCursor(Reg.SystemCursor, MouseNormal ? 0 : 1);
    }
//-----------------------------------------------------------------------------------------------
    public void Restart()
    {
        // The coin label counts down to 0 while the counters reset; Rewards is not rebuilt, so the
        // same reward schedule replays from its start.
        iTween.ValueTo(gameObject, iTween.Hash("from", CounterCoins, "to", 0, "time", 0.5, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetCoins"));
        CounterCells = CounterCoins = CounterHints = CounterMists = 0;
        foreach (Cell cell in Cells) cell.Restart(CurrentColor);

        foreach (Digit[] DigitsOnCol in DigitsCols) foreach (Digit digit in DigitsOnCol) digit.SetStrike(false);
        foreach (Digit[] DigitsOnRow in DigitsRows) foreach (Digit digit in DigitsOnRow) digit.SetStrike(false);

        foreach (SpriteButtonBuff buff in Buffs) buff.Ready();
        Mistakes.Restart();
        Wheel.Restart();
        Message(0, 0, Loc.GetString("RESTART_INGAME"), false, FlyingMessage.Size.Big);
    }
//-----------------------------------------------------------------------------------------------
    public void Close()
    {
        // CalcResult runs first, while IsFin still holds the summary outcome; input and the event
        // system are then turned off for the transition.
        CalcResult();
        Interactive = false;
        iTween.Stop(gameObject, true);
        UnityEngine.EventSystems.EventSystem.current.enabled = false;
        // The next screen loads additively, and this scene stays loaded until the next screen
        // unloads it through Reg.ScenePrev, as AfterLoad does here.
        SceneManager.LoadSceneAsync(Reg.IsFree ? "ScreenFree" : Reg.IsComixNext("ScreenMap"), LoadSceneMode.Additive);
        iTween.ColorTo(imageBack.gameObject, iTween.Hash("a", 0, "time", Reg.BlendDuration, "easetype", iTween.EaseType.easeInOutSine));
        Hide(Reg.BlendDuration);
        Reg.SetCursor(Reg.SystemCursor, 0);
        Reg.SaveGame();
    }
//-----------------------------------------------------------------------------------------------
    public void OpenIngame()
    {
        // Caches the in-game window prefab on first use, then opens it as a child of this screen.
        if (Reg.WIngameCached == null) Reg.PreCaching("Mosaics");
        Instantiate(Reg.WIngameCached, transform);
    }
//-----------------------------------------------------------------------------------------------------
    public void SetTiles()
    {
        // Reloads the tile sprites for the current tileset and redraws closed cells; before
        // LevelCreate it only loads.
        imagesCells = Resources.LoadAll<Sprite>("cells_" + Reg.Tileset);
        if (Cells != null) foreach (Cell cell in Cells) cell.SetSpriteByColorId(CurrentColor, false);
    }
//-----------------------------------------------------------------------------------------------
    private void CalcResult()
    {
        // Free mode keeps no level progress. On a win: LevelMax stays if already past LevelsTotal
        // or if an earlier level was replayed, grows by 1 for the current level, else becomes
        // LevelToLoad + 1. Example: LevelCurrent 5, LevelMax 5, level 5 won gives 6.
        if (Reg.IsFree) return;

        if (CalcStars(IsFin, false) > 0)
        {
            Reg.LevelMax = (Reg.LevelMax > Reg.LevelsTotal) ? Reg.LevelMax : (Reg.LevelToLoad < Reg.LevelCurrent) ? Reg.LevelMax : (Reg.LevelToLoad == Reg.LevelCurrent) ? Reg.LevelMax + 1 : Reg.LevelToLoad + 1;
        }
        Reg.LevelToLoad = 1;
    }

    private int CalcStars(bool _is_fin, bool _is_cheat)
    {
        // Zero mistakes gives 3 stars, one gives 2, more give 1; a cheat always gives 3 and an
        // unfinished level 0.
        int star_num = Mistakes.GetMistakeCount() == 0 ? 3 : Mistakes.GetMistakeCount() == 1 ? 2 : 1;
        return _is_cheat ? 3 : _is_fin ? star_num : 0;
    }
//-----------------------------------------------------------------------------------------------
    private void OpenSummary(bool _is_fin, bool _is_cheat = false)
    {
        // The Interactive guard makes the summary open once, whether the level ends by completion,
        // by mistakes or by the cheat key.
        if (!Interactive) return;
        Interactive = false;
        IsFin = _is_fin;

        WSummary _window = Instantiate(Resources.Load<WSummary>("WindowSummary"), transform);
        if (Reg.IsFree)
        {
            // In free mode the level's counter goes up by 1 on each win, and only the stars are
            // shown.
            Reg.FreeLevels[Reg.LevelToLoad - 1] += (CalcStars(_is_fin, _is_cheat) > 0) ? 1 : 0;
            _window.Init(CalcStars(_is_fin, _is_cheat));
        }
        else
        {
            int _stars = CalcStars(_is_fin, _is_cheat);
            // Only a better star count is stored; hints and mistakes are overwritten, and coins
            // are added only on a win (500 with the cheat).
            if (_stars > Reg.LevelStars[Reg.LevelToLoad - 1]) Reg.LevelStars[Reg.LevelToLoad - 1] = _stars;
            Reg.LevelHints[Reg.LevelToLoad - 1] = CounterHints;
            Reg.LevelMists[Reg.LevelToLoad - 1] = CounterMists;

            Reg.Coins.x += _is_cheat ? 500 : _stars > 0 ? CounterCoins : 0;
            _window.Init(_stars);
        }

        HideCellsField(1);
        Reg.SaveGame();
    }
    //-----------------------------------------------------------------------------------------------
    private void ParticlesSplash(Vector3 _position)
    {
        // Drawn at sorting order 29 and destroyed after ten times the system's duration.
        ParticleSystem psf = Instantiate(Resources.Load<ParticleSystem>("ParticlesSplash"), _position, new Quaternion(), transform);
        psf.GetComponent<Renderer>().sortingOrder = 29;
        Destroy(psf.gameObject, psf.main.duration * 10f);
    }
    //-----------------------------------------------------------------------------------------------
    private void ParticlesFireRing(Vector3 _position)
    {
        ParticleSystem psf = Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"), _position, new Quaternion(), transform);
        psf.GetComponent<Renderer>().sortingOrder = 29;
        Destroy(psf.gameObject, psf.main.duration * 10f);
    }
//-----------------------------------------------------------------------------------------------
    private int MyRandom(int _max)
    {
        // Random.Range with ints excludes the maximum, so this returns 0 to _max - 1.
        return Random.Range(0, _max);
    }
//-----------------------------------------------------------------------------------------------
    public void Update()
    {
        // Grid input is skipped while the pointer is over a UI object; the press, release and
        // chain steps run in that order each frame.
        if(Interactive && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            CheckMouseDown();
            CheckMouseUp();
            ShowChain();

            if (Reg.MousePoint.x < 0 || Reg.MousePoint.x >= Reg.Matrix_X || Reg.MousePoint.y < 0 || Reg.MousePoint.y >= Reg.Matrix_Y)
            {
                SetMarkersActive(false);
            }
            else
            {
                SetMarkersActive(true);
                // Guides snap to cell edges: 2 and 4 mark the hovered column from the grid top, 3
                // and 5 the hovered row from the left edge, and 6 sits at a corner of the hovered
                // cell.
                Markers[2].transform.position = Markers[4].transform.position = new Vector3(Reg.CellsOffX + Reg.CellSize * (Reg.MousePoint.x - 0.5f), Reg.CellsOffY + 0.5f * Reg.CellSize, 1);

                Markers[3].transform.position = Markers[5].transform.position = new Vector3(Reg.CellsOffX - 0.5f * Reg.CellSize, Reg.CellsOffY - Reg.CellSize * (Reg.MousePoint.y - 0.5f), 1);
                Markers[6].transform.position = new Vector3(Reg.CellsOffX + Reg.CellSize * (Reg.MousePoint.x - 0.5f), Reg.CellsOffY - Reg.CellSize * (Reg.MousePoint.y + 0.5f), 1);
            }
        }

        // Debug keys for a player named Cheater: Shift+Ctrl+F11 toggles mistake-free play,
        // Shift+Ctrl+F12 ends the level as a cheat win.
        if (Reg.PlayerName == "Cheater")
        {
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    if (Input.GetKeyDown(KeyCode.F11))
                    {
                        Cheater = !Cheater;
                        Message(0, 0, "Cheat Mode " + (Cheater ? "On" : "Off"), false, FlyingMessage.Size.Big);
                    }
                    else if (Input.GetKeyDown(KeyCode.F12))
                    {
                        OpenSummary(true, true);
                    }
                }
            }
        }
    }
    public static int CellO = 16;
    public static int CellX = 17;
}
