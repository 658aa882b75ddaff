// The host's part of the scene: builds in code the objects that the Unity scene holds, with their
// inspector values, and feeds them frames, mouse swipes and button clicks.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MainScene
{
    public const string Name = "Main";
    public static int Size = 4;

    /// <summary>
    /// Registers the builder, loads the scene and runs its first frame.
    /// </summary>
    public static void Load(int size)
    {
        Size = size;
        SceneManager.Register(Name, Build);
        SceneManager.LoadScene(Name);
        Host.Frame();
    }

    static void Build()
    {
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.orthographicSize = 6;

        GameObject tile = new GameObject("Tile");
        tile.AddComponent<SpriteRenderer>();
        GameObject text = new GameObject("Text");
        text.transform.SetParent(tile.transform, false);
        tile.AddComponent<Tile>().Text = text.AddComponent<TextMesh>();

        new GameObject("Menu_Fon").AddComponent<Menu_Fon>();
        Menu_Pause pause = new GameObject("Menu_Pause").AddComponent<Menu_Pause>();
        pause.SoundObj = new GameObject("Sound").AddComponent<Image>();
        pause.SoundOn = new Sprite { name = "SoundOn" };
        pause.SoundOff = new Sprite { name = "SoundOff" };

        GameObject board = new GameObject("Game");
        board.AddComponent<AudioSource>();
        Game game = board.AddComponent<Game>();
        game.SizeTile = Size;
        game.Cam = cam;
        game.CamChips = new GameObject("CamChips").AddComponent<Camera>();
        game.Tile = tile;
        game.PanelForChips = new GameObject("PanelForChips").transform;
        game.Best = new GameObject("Best").AddComponent<Text>();
        game.Score = new GameObject("Score").AddComponent<Text>();
        game.MenuLose = new GameObject("Menu_Lose").AddComponent<Menu_Lose>();
        game.MenuWin = new GameObject("Menu_Win").AddComponent<Menu_Win>();
        game.Musics = new[] { new AudioClip { name = "Music1" }, new AudioClip { name = "Music2" }, new AudioClip { name = "Music3" } };

        new GameObject("MainCanvas").AddComponent<MainCanvas>();
    }

    public static T Get<T>() { return Host.Components.OfType<T>().First(); }

    /// <summary>
    /// A press in the middle of the screen, a drag over four frames, then the release.
    /// </summary>
    public static void Swipe(string direction)
    {
        int dx = direction == "right" ? 1 : direction == "left" ? -1 : 0;
        int dy = direction == "up" ? 1 : direction == "down" ? -1 : 0;
        Input.Press(new Vector3(540, 960, 0));
        Host.Frame();
        for (int i = 1; i <= 4; i++)
        {
            Input.Move(new Vector3(540 + 20 * i * dx, 960 + 20 * i * dy, 0));
            Host.Frame();
        }
        Input.Release();
        Host.Frame();
    }

    /// <summary>
    /// "Type.Method": calls that public method of the scene's object as a Button's onClick does,
    /// then runs a frame. False when the scene has no such button.
    /// </summary>
    public static bool Click(string button)
    {
        string[] parts = button.Split('.');
        Component target = Host.Components.FirstOrDefault(c => c.GetType().Name == parts[0]);
        MethodInfo method = parts.Length == 2 ? target?.GetType().GetMethod(parts[1], System.Type.EmptyTypes) : null;
        if (method == null) return false;
        ((UnityAction)method.CreateDelegate(typeof(UnityAction), target))();
        Host.Frame();
        return true;
    }

    /// <summary>
    /// The tiles' values by [row, col], 0 for an empty cell.
    /// </summary>
    public static int[,] Board()
    {
        Game game = Get<Game>();
        var cells = new int[game.SizeTile, game.SizeTile];
        for (int i = 0; i < game.PanelForChips.childCount; i++)
        {
            Tile t = game.PanelForChips.GetChild(i).GetComponent<Tile>();
            cells[t.GetRow(), t.GetCol()] = t.GetInt();
        }
        return cells;
    }
}
