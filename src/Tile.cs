/*
 * Holds one board cell's value and grid coordinates and draws them. SetPos moves the object and
 * records its row and column, SetInt clamps the value, recolors the sprite and resizes the label,
 * and Game calls Del after a merge.
 */
using UnityEngine;

public class Tile : MonoBehaviour {
 
    public TextMesh Text; //текстовые переменные

    private int Row,Col;
    private int Num;
	private int max_num_tile = 131072;
    private SpriteRenderer r;
    /// <summary>
    /// Every SetInt sets this flag, so a freshly merged tile refuses a second merge until Game
    /// clears it.
    /// </summary>
    private bool is_summ;
    //==================================================
    //внутриклассовые функции для доступа к переменным


    public void SetPos(int r, int c, Vector3 pos)
    {
        Row = r; Col = c;
        transform.localPosition = pos;
    }

    public int GetRow() { return Row; }
    public int GetCol() { return Col; }
    public bool Get_is_summ() { return is_summ; }
    public void Reset_is_summ() { is_summ = false; }
    
    public void SetInt(int n)
    {
        is_summ = true;
        if (n > max_num_tile) n = max_num_tile;
        Num = n;
        Text.text = Num.ToString();
        if (r == null)
        {
            r = gameObject.GetComponent<SpriteRenderer>();
        }
        // Red stays full while green and blue fade: 8 gives 31, a pale pink, and 64 gives 255,
        // pure red. From 128, only blue fades, reaching yellow at 512.
        int green_fall = 0;
        int blue_fall = 0;
        if (Num <= 4)
        {
            green_fall = 0; blue_fall = 0;
            Text.color = Color.black;
        }
        else if (Num >= 8 && Num <= 64)
        {
            green_fall = Num * 4 - 1; blue_fall = Num * 4 - 1;
            Text.color = Color.white;
        }
        else if (Num >= 128 && Num <= 2048)
        {
            green_fall = 0;
            if (Num >= 1024) blue_fall = 255;
            else blue_fall = (Num / 2 - 1);

            Text.color = Color.black;
        }
        else
        {
            green_fall = 255; blue_fall = 255;
            Text.color = Color.white;
        }
        r.color = new Color(255f / 255, (255 - green_fall) / 255f, (255 - blue_fall) / 255f, 1);

        // The font shrinks with digit count: up to two digits 96, three or four 60, five 48, more
        // 42.
        if (Num <= 99) Text.fontSize = 96;
        else if (Num >= 100 && Num <= 9999) Text.fontSize = 60;
        else if (Num >= 10000 && Num <= 99999) Text.fontSize = 48;
        else Text.fontSize = 42;

    }
    public int GetInt() { return Num; }

    public void Del()
    {
        Destroy(gameObject);
    }

}
