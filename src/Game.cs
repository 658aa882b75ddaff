/*
 * Runs a 2048-style sliding game on a square grid with SizeTile cells per side. Start builds the
 * cell positions and places two tiles, and Update turns a mouse drag into one of four directions.
 * _Move slides each tile with sub_move, adds a tile with AddNew only if something moved, then
 * checks for a win and, while still unpaused, for a lost board. All tiles live in the list fs and
 * are found by scanning it, and each Tile's is_summ flag limits every tile to one merge per move.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class Game : MonoBehaviour
{

    public Text Best;
    public Text Score;
    /// <summary>
    /// Cells per side; this also scales the chip camera and the win target.
    /// </summary>
    [Range(4, 10)]
    public int SizeTile = 4;
    public Camera Cam;
    public Camera CamChips;
    public GameObject Tile;
    public Transform PanelForChips;
    public Menu_Lose MenuLose;
    public Menu_Win MenuWin;
    public AudioClip[] Musics;
    /// <summary>
    /// Merges are refused at this value, and Tile.SetInt clamps to the same number.
    /// </summary>
    private int max_num_tile = 131072;

    /// <summary>
    /// World positions indexed [row][col]; row 0 is the top row and col 0 is the left column.
    /// </summary>
    private List<List<Vector3>> pos;
    private bool pause;
    /// <summary>
    /// Every live tile; cells have no index of their own, so lookups scan this list.
    /// </summary>
    private List<Tile> fs;
    private Vector3 kos_pos;
    private bool is_push;
    private long best,score;
    /// <summary>
    /// Set by SetNext; once it is true, IsWin stops checking.
    /// </summary>
    private bool is_next;
    private bool isad = true;

    void Awake()
    {
		// Each extra row adds 1.5 to the view size: size 4 gives 6 and size 10 gives 15.
		CamChips.orthographicSize = 6f + 1.5f * (SizeTile-4);
    }

    void Start()
    {
        pause = false;
        is_push = false;
        is_next = false;
        if (PlayerPrefs.HasKey("best"))
            best = Convert.ToInt64(PlayerPrefs.GetFloat("best"));
        else best = 0;
        score = 0;
        AddScore(0);

        pos = new List<List<Vector3>>();
        fs = new List<Tile>();

        // Centers the grid on the origin with a 1.5 pitch: for size 4, x takes -2.25, -0.75, 0.75
        // and 2.25, and y falls from 2.25.
        float posx = -1.5f * ((SizeTile - 1) / 2f), posy = 1.5f * ((SizeTile - 1) / 2f);
        for (int y = 0; y < SizeTile; y++)
        {
            List<Vector3> row = new List<Vector3>();
            for (int x = 0; x < SizeTile; x++)
            {
                row.Add(new Vector3(posx, posy, 0));
                posx += 1.5f;
            }
            posx = -1.5f * ((SizeTile - 1) / 2f);
            posy -= 1.5f;
            pos.Add(row);
        }
        AddNew(UnityEngine.Random.Range(0, 4), true);        
        AddNew(UnityEngine.Random.Range(0, 4), true);
        SetMusic();
    }

    private void SetMusic()
    {
        // The int overload of Range excludes its upper bound; Musics needs at least one clip.
        int ii = UnityEngine.Random.Range(0, Musics.Length);

        AudioSource music = gameObject.GetComponent<AudioSource>();
        music.clip = Musics[ii];
        music.Stop(); music.Play();
    }

    void Update()
    {
        if (pause == false)
        {
            float offset = 0.3f;
            if (Input.GetMouseButtonDown(0))
            {
                kos_pos = Cam.ScreenToWorldPoint(Input.mousePosition);
                is_push = true;
            }
            if (Input.GetMouseButtonUp(0))
            {
                is_push = false;
            }
            if (is_push == true)
            {
                Vector3 pos_click = Cam.ScreenToWorldPoint(Input.mousePosition);
                float razn_x = pos_click.x - kos_pos.x, razn_y = pos_click.y - kos_pos.y;
                // Past 0.3 world units on either axis one move fires and is_push clears, so one
                // drag moves only once.
                if (Mathf.Abs(razn_x) > offset || Mathf.Abs(razn_y) > offset)
                {
                    is_push = false;
                    int nap = -1;
                    // The longer axis wins and ties go vertical: a drag of +0.5 x and -0.2 y gives
                    // 0 (right); 1 is left, 2 up, 3 down.
                    if (Mathf.Abs(razn_x) > Mathf.Abs(razn_y))
                    {
                        if (razn_x > 0) nap = 0;
                        else nap = 1;
                    }
                    else
                    {
                        if (razn_y > 0)
                        {
                            nap = 2;
                        }
                        else nap = 3;
                    }
                    _Move(nap);
                }
            }
        }

    }

    /// <summary>
    /// Slides tile j one step in direction nap. It records which tiles sit 1 to SizeTile-1 cells
    /// ahead, then tries those slots from farthest to nearest, either moving j into an empty cell
    /// inside the board or merging it into an equal tile. Returns true if j moved or merged.
    /// </summary>
    bool sub_move(int nap, int row, int col, ref int j)
    {
        List<int> vs = new List<int>();
        for (int h = 0; h < SizeTile - 1; h++) vs.Add(-1);

        bool is_perem = false;
        for (int i = 0; i < fs.Count; i++)
        {
            for (int ii = 1; ii <= vs.Count; ii++)
            {
                // ii cells ahead means col+ii going right, col-ii left, row-ii up and row+ii down;
                // a slot stays -1 where no tile sits.
                if ((nap == 0 && row == fs[i].GetRow() && col + ii == fs[i].GetCol()) ||
                    (nap == 1 && row == fs[i].GetRow() && col - ii == fs[i].GetCol()) ||
                    (nap == 2 && row - ii == fs[i].GetRow() && col == fs[i].GetCol()) ||
                    (nap == 3 && row + ii == fs[i].GetRow() && col == fs[i].GetCol()))
                {
                    vs[ii - 1] = i;
                }
            }
        }
        for (int i = vs.Count - 1; i >= 0; i--)
        {
            if (is_perem == false)
                if ((nap == 0 && vs[i] == -1 && col <= (vs.Count - 1) - i) ||
                    (nap == 1 && vs[i] == -1 && col >= (i + 1)))
                {
                    is_perem = true;
                    fs[j].SetPos(fs[j].GetRow(), col + (i + 1) * (nap == 1 ? -1 : 1), pos[fs[j].GetRow()][col + (i + 1) * (nap == 1 ? -1 : 1)]);
                    continue;
                }
            if (is_perem == false)
                if ((nap == 2 && vs[i] == -1 && row >= (i + 1)) ||
                    (nap == 3 && vs[i] == -1 && row <= (vs.Count - 1) - i))
                {
                    is_perem = true;
                    fs[j].SetPos(row + (i + 1) * (nap == 2 ? -1 : 1), fs[j].GetCol(), pos[row + (i + 1) * (nap == 2 ? -1 : 1)][fs[j].GetCol()]);
                    continue;
                }
            if (is_perem == false)
                if (vs[i] >= 0 && fs[vs[i]].Get_is_summ() == false)
                {
                    // A merge needs the slot one cell nearer to be empty, or the candidate to be
                    // the immediate neighbour.
                    if ((i > 0 && vs[i - 1] == -1) || i == 0)
                    {
                        if ((fs[j].GetInt() == fs[vs[i]].GetInt()) && (fs[j].GetInt() < max_num_tile) && (fs[vs[i]].GetInt() < max_num_tile))
                        {
                            is_perem = true;
                            fs[vs[i]].SetInt(fs[j].GetInt() * 2);
                            AddScore(fs[j].GetInt() * 2);
                            // Decrementing j keeps the caller's loop from skipping the tile that
                            // shifts into index j.
                            fs[j].Del(); fs.RemoveAt(j); j--;
                        }
                    }
                }
        }
        return is_perem;
    }

    private void _Move(int nap)
    {
        bool is_perem = false;
        if (nap == 0) //вправо
        {
            // Columns run outward from the right wall, so a moved tile lands in a column already
            // visited.
            for (int col = SizeTile - 2; col >= 0; col--)
                for (int j = 0; j < fs.Count; j++)
                {
                    if (fs[j].GetCol() == col)
                    {
                        int row = fs[j].GetRow();
                        if (sub_move(nap, row, col, ref j)) is_perem = true;
                    }
                }            
        }
        else if (nap == 1) //влево
        {
            for (int col = 1;col < SizeTile; col++)
				for (int j = 0; j < fs.Count; j++) {
					if (fs[j].GetCol() == col) {
						int row = fs[j].GetRow();
						if (sub_move(nap, row, col, ref j)) is_perem = true;
					}
				}            
        }
        else if (nap == 2) //вверх
        {
			for (int row = 1; row < SizeTile; row++)
				for (int j = 0; j < fs.Count; j++) {
					if (fs[j].GetRow() == row) {
						int col = fs[j].GetCol();
						if (sub_move(nap, row, col, ref j)) is_perem = true;
					}
				}                
        }
        else if (nap == 3) //вниз
        {
            for (int row = SizeTile - 2; row >= 0; row--)
                for (int j = 0; j < fs.Count; j++)
                {
                    if (fs[j].GetRow() == row)
                    {
                        int col = fs[j].GetCol();
                        if (sub_move(nap, row, col, ref j)) is_perem = true;
                    }
                }            
        }
        // A new tile appears only after a move that changed the board.
        AddNew(nap, is_perem);

        for (int i = 0; i < fs.Count; i++) fs[i].Reset_is_summ();
        // The win check runs first; if it paused the game, the loss check is skipped.
        IsWin(); if (pause == false) Is_End();
    }

    private void AddNew(int nap, bool is_perem)
    {
        int t = GetRandNum();
		int row = UnityEngine.Random.Range(0, SizeTile), col = UnityEngine.Random.Range(0, SizeTile);
        bool is_find = false;
        if (is_perem == true)
        {
            // New tiles enter on the edge opposite the move: a move right fills column 0, and a
            // move down fills row 0.
            if (nap == 0) col = 0;
            else if (nap == 1) col = SizeTile - 1;
            else if (nap == 2) row = SizeTile - 1;
            else if (nap == 3) row = 0;

			// Walks up to SizeTile cells along that edge from the random start, wrapping at the
			// end; a full edge adds no tile.
			for (int i = 0; i < SizeTile; i++)
			{
                is_find = false;
                for (int j=0;j<fs.Count;j++)
				{
                    if (row == fs[j].GetRow() && col == fs[j].GetCol())
                    {
                        is_find = true; break;
                    }
                }
                if (is_find == false) break;
                if (nap == 0 || nap == 1)
                {
                    row++;
                    if (row > SizeTile - 1) row = 0;
                }
                else if (nap == 2 || nap == 3)
                {
                    col++;
                    if (col > SizeTile - 1) col = 0;
                }
            }
            if (is_find == false)
            {
                fs.Add(Instantiate(Tile).GetComponent<Tile>());
                int index = fs.Count - 1;
                fs[index].gameObject.GetComponent<Transform>().SetParent(PanelForChips, true);
                fs[index].SetInt(t);
                fs[index].SetPos(row, col, pos[row][col]);
                fs[index].Reset_is_summ();
                // A spawned 4 costs 4 points; AddScore then clamps the score at zero.
                if (t == 4) AddScore(-t);
            }
        }
    }

    private void AddScore(int s)
    {
        score += s;
		if (score < 0) score = 0;
		if (score > best)
		{
			best = score;
			PlayerPrefs.SetFloat("best", best);
		}
        // Seven-digit zero padding: 2048 shows as 0002048.
        Best.text = best.ToString("0000000");
        Score.text = score.ToString("0000000");
    }

    private void Is_End()
    {
        bool is_end = true;
        // The board is lost only when every cell is occupied with no equal neighbour; the first
        // empty or mergeable cell ends the scan.
        for (int i = 0; i < SizeTile; i++)
        {
            for (int j = 0; j < SizeTile; j++)
            {
                if (is_set_Chip(i, j) == false)
                {
                    is_end = false; break;
                }
            }
            if (is_end == false) break;
        }
        if (is_end == true)
        {
            SetPause();
            MenuLose.ShowForm();
        }
    }

    /// <summary>
    /// True when the cell holds a tile with no equal neighbour below the cap, either below it or to
    /// its right; an empty cell gives false. Checking two sides covers each adjacent pair once.
    /// </summary>
    private bool is_set_Chip(int row, int col)
    {
        bool is_end = false;
        int num = 0;
        for (int i = 0; i < fs.Count; i++)
        {
            if (fs[i].GetRow() == row && fs[i].GetCol() == col)
            {
                is_end = true;
                num = fs[i].GetInt();
                break;
            }
        }
        if (is_end == true)
        {
            if (row < SizeTile - 1)
            {
                for (int i = 0; i < fs.Count; i++)
                {
                    if (fs[i].GetRow() == row + 1 && fs[i].GetCol() == col && num == fs[i].GetInt() && num < max_num_tile)
                    {
                        is_end = false; break;
                    }
                }
            }
            if (col < SizeTile - 1 && is_end == true)
            {
                for (int i = 0; i < fs.Count; i++)
                {
                    if (fs[i].GetRow() == row && fs[i].GetCol() == col + 1 && num == fs[i].GetInt() && num < max_num_tile)
                    {
                        is_end = false; break;
                    }
                }
            }
        }
        return is_end;
    }

    private void IsWin()
    {
        bool is_win = false;
        if (is_next == false)
        {
            for (int i = 0; i < fs.Count; i++)
            {
                // The target doubles per extra row: 2048 for size 4, 4096 for size 5, and 131072
                // for size 10, which equals max_num_tile.
                if (fs[i].GetInt() == (2048 * Math.Pow(2, SizeTile - 4)))
                {
                    is_win = true;
                    break;
                }
            }
            if (is_win == true)
            {
                SetPause();
                MenuWin.ShowForm();
            }
        }
    }

    private int GetRandNum()
    {
        float ch = UnityEngine.Random.Range(0f, 1f);
        if (ch <= 0.9f) return 2;
        else return 4;
    }

    public void SetPause()
    {
        // Because both flags start opposite and flip together, the reward ad is requested each
        // time the game leaves pause.
        pause = !pause;
        isad = !isad; 
        if (isad)
        {
            UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.RewardAD();
        }

    }
    public void SetNext() { is_next = true; }

}
