/*
 * Each test drives the scene through MainScene just as the example program does, then checks the
 * board, the Score and Best texts, the shown panels and the console log. The log holds the lines
 * that the ad manager, the Android bridge and Debug.Log write. The constructor gives each test an
 * empty prefs file, the desktop platform, no refused ads and a fresh log. Set replaces the board
 * through Game's private tile list and position grid, so that a swipe starts from a known layout.
 * Tests that need a fixed spawn reseed UnityEngine.Random first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene as the example builds it, on empty prefs of its own, and reads the log.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates the file, so the constructor deletes it to start each test with no
    /// stored keys.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        File.Delete(prefs);
        PlayerPrefs.Open(prefs);
        // The platform and the environment variable are process-wide statics, and a previous test
        // may have changed either of them.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Environment.SetEnvironmentVariable("ADS_REFUSE", null);
        // Debug.Log and the stub ad and Android calls write to the console, so capturing it lets
        // tests assert on those calls.
        Console.SetOut(log);
    }

    public void Dispose() { File.Delete(prefs); }

    static Game Start(int size = 4)
    {
        MainScene.Load(size);
        return MainScene.Get<Game>();
    }

    /// <summary>
    /// Replaces the board's tiles with these values, row by row from the top (0 for empty), placed
    /// as Game places a spawned tile.
    /// </summary>
    static void Set(params int[] cells)
    {
        Game game = MainScene.Get<Game>();
        int size = game.SizeTile;
        // fs and pos are private to Game and are read by reflection. pos[row][col] is the position
        // at which Game places a tile in that cell.
        var fs = (List<Tile>)typeof(Game).GetField("fs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
        var pos = (List<List<Vector3>>)typeof(Game).GetField("pos", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
        // The old tiles are taken off the board and the list is emptied so that Game sees only the
        // tiles set here.
        fs.ForEach(t => t.Del());
        fs.Clear();
        for (int i = 0; i < cells.Length; i++)
            if (cells[i] > 0)
            {
                Tile t = UnityEngine.Object.Instantiate(game.Tile).GetComponent<Tile>();
                t.transform.SetParent(game.PanelForChips, true);
                t.SetInt(cells[i]);
                t.Reset_is_summ();
                // The flat index maps row by row; for example, on size 4 index 5 becomes row 1,
                // column 1.
                t.SetPos(i / size, i % size, pos[i / size][i % size]);
                fs.Add(t);
            }
    }

    static int[] Cells() { return MainScene.Board().Cast<int>().ToArray(); }

    /// <summary>
    /// Blank lines are dropped so that exact-sequence assertions compare only logged calls.
    /// </summary>
    string[] Lines() { return log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries); }

    int Count(string line) { return Lines().Count(l => l == line); }

    [Fact]
    public void StartLaysOutTheBoardWithTwoTilesTheStoredBestAndMusic()
    {
        PlayerPrefs.SetFloat("best", 12);
        Game game = Start(5);
        // On size 5 the tile positions step by 1.5 from -3, so columns 0 to 4 sit at x = -3, -1.5,
        // 0, 1.5 and 3, and rows mirror this on y from 3 down.
        Assert.Equal(7.5f, game.CamChips.orthographicSize);
        Assert.Equal(2, game.PanelForChips.childCount);
        for (int i = 0; i < 2; i++)
        {
            Tile t = game.PanelForChips.GetChild(i).GetComponent<Tile>();
            Assert.Equal(-3f + 1.5f * t.GetCol(), t.transform.localPosition.x);
            Assert.Equal(3f - 1.5f * t.GetRow(), t.transform.localPosition.y);
        }
        // Scores are shown padded to seven digits, so the stored best of 12 reads "0000012".
        Assert.Equal("0000000", game.Score.text);
        Assert.Equal("0000012", game.Best.text);
        AudioSource music = game.GetComponent<AudioSource>();
        Assert.Contains(music.clip, game.Musics);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void SwipeSlidesMergesScoresAndSpawnsOnTheOppositeEdge()
    {
        Game game = Start();
        // Row 0 is 2,2,2 and a right swipe merges the rightmost pair first, giving . 2 4 and 4
        // points.
        Set(2, 2, 2);
        MainScene.Swipe("right");
        int[,] board = MainScene.Board();
        Assert.Equal(new[] { 0, 2, 4 }, new[] { board[0, 1], board[0, 2], board[0, 3] });
        int[] spawned = Enumerable.Range(0, 4).Where(row => board[row, 0] > 0).ToArray();
        Assert.Single(spawned);
        Assert.Equal(3, Cells().Count(v => v > 0));
        // The test expects a spawned 4 to cancel the merge's 4 points, as MoveRules also checks at
        // zero.
        Assert.Equal(board[spawned[0], 0] == 4 ? "0000000" : "0000004", game.Score.text);
    }

    [Theory]
    [InlineData("left", 1, 0, -1, 3)]
    [InlineData("up", 0, 1, 3, -1)]
    [InlineData("down", 3, 1, 0, -1)]
    public void EachSwipeSlidesToItsEdgeAndSpawnsOnTheOpposite(string direction, int row, int col, int spawnRow, int spawnCol)
    {
        Start();
        // Index 5 puts the single 8 at row 1, column 1. A spawn column or row of -1 means any: for
        // example, "left" must land the 8 at (1,0) and spawn in column 3, in any row.
        Set(0, 0, 0, 0, 0, 8);
        MainScene.Swipe(direction);
        int[,] board = MainScene.Board();
        Assert.Equal(8, board[row, col]);
        var spawned = Enumerable.Range(0, 16).Where(i => board[i / 4, i % 4] > 0 && board[i / 4, i % 4] != 8).ToArray();
        Assert.Single(spawned);
        Assert.True(spawnRow < 0 || spawned[0] / 4 == spawnRow);
        Assert.True(spawnCol < 0 || spawned[0] % 4 == spawnCol);
    }

    [Fact]
    public void BestIsStoredAtOnceAndKeptThroughARestartAndANewRun()
    {
        Start();
        Set(4, 4);
        MainScene.Swipe("left");
        // The stored best is already 8 right after the swipe, before any restart or quit.
        Assert.Equal(8, PlayerPrefs.GetFloat("best"));
        MainScene.Click("Menu_Pause.Go_RestartLevel");
        Assert.Equal("0000008", MainScene.Get<Game>().Best.text);
        // Reopening the file drops the in-memory values, so reading 8 here proves the best was
        // written to disk.
        PlayerPrefs.Open(prefs);
        Assert.Equal("0000008", Start().Best.text);
    }

    [Fact]
    public void ATileOf2048WinsAndSetNextPlaysOnWithNoFurtherWin()
    {
        Game game = Start();
        // On size 4, merging 1024 with 1024 makes the 2048 that wins.
        Set(1024, 1024);
        MainScene.Swipe("left");
        Assert.Equal(2048, MainScene.Board()[0, 0]);
        Assert.True(game.MenuWin.gameObject.activeSelf);
        int[] won = Cells();
        MainScene.Swipe("down");
        // While the win panel is up, a swipe changes nothing.
        Assert.Equal(won, Cells());
        MainScene.Click("Menu_Win.HideForm");
        MainScene.Click("Game.SetNext");
        // SetPause is needed before input is taken again. After it, the 2048 slides to the bottom
        // and no second win panel appears.
        MainScene.Click("Game.SetPause");
        MainScene.Swipe("down");
        Assert.Equal(2048, MainScene.Board()[3, 0]);
        Assert.False(game.MenuWin.gameObject.activeSelf);
    }

    [Fact]
    public void TheWinValueDoublesForEachSizeAbove4()
    {
        Game game = Start(5);
        Set(1024, 1024);
        MainScene.Swipe("left");
        // On size 5 a 2048 does not win but a 4096 does, so the target is 2048 times 2 for each
        // size step above 4.
        Assert.False(game.MenuWin.gameObject.activeSelf);
        Set(2048, 2048);
        MainScene.Swipe("left");
        Assert.True(game.MenuWin.gameObject.activeSelf);
    }

    [Fact]
    public void AFullBoardWithNoEqualNeighboursLoses()
    {
        Game game = Start();
        // The one gap is at (0,3). A right swipe shifts row 0 to . 8 16 8 and the spawn fills
        // (0,0). Whether the spawn is a 2 or a 4, its neighbours are both 8, so the full board has
        // no move left.
        Set(8, 16, 8, 0,
            8, 16, 8, 16,
            16, 8, 16, 8,
            8, 16, 8, 16);
        MainScene.Swipe("right");
        Assert.DoesNotContain(0, Cells());
        Assert.True(game.MenuLose.gameObject.activeSelf);
        int[] lost = Cells();
        MainScene.Swipe("left");
        // After a loss, swipes do nothing.
        Assert.Equal(lost, Cells());
    }

    [Fact]
    public void SetPauseStopsAndStartsInputAndEverySecondCallAsksForAnAd()
    {
        Start();
        Set(2);
        // The first call pauses, so the swipe leaves the 2 where it was and no ad is asked for.
        // The second call resumes input and asks for one reward ad.
        MainScene.Click("Game.SetPause");
        MainScene.Swipe("right");
        Assert.Equal(2, MainScene.Board()[0, 0]);
        Assert.Equal(0, Count("YFAdvMgr.RewardAD()"));
        MainScene.Click("Game.SetPause");
        Assert.Equal(1, Count("YFAdvMgr.RewardAD()"));
        MainScene.Swipe("right");
        Assert.Equal(2, MainScene.Board()[0, 3]);
    }

    [Fact]
    public void RestartOnEachMenuAsksForAnAdAndStartsANewBoard()
    {
        Start();
        Set(2, 2);
        // The spawn is seeded so that the score after the left merge is exactly 4.
        UnityEngine.Random.InitState(1);
        MainScene.Swipe("left");
        Assert.Equal("0000004", MainScene.Get<Game>().Score.text);
        foreach (string menu in new[] { "Menu_Pause", "Menu_Win", "Menu_Lose" })
        {
            Game old = MainScene.Get<Game>();
            // The log is cleared on each pass so that the count covers only this restart.
            log.GetStringBuilder().Clear();
            MainScene.Click(menu + ".Go_RestartLevel");
            Assert.Equal(1, Count("YFAdvMgr.RewardAD()"));
            Game game = MainScene.Get<Game>();
            // A restart reloads the scene, so Game is a new instance while the best of 4 comes
            // back from the prefs.
            Assert.NotSame(old, game);
            Assert.Equal(2, Cells().Count(v => v > 0));
            Assert.Equal("0000000", game.Score.text);
            Assert.Equal("0000004", game.Best.text);
        }
    }

    [Fact]
    public void SoundIsOnByDefaultAndSetSoundFlipsAndKeepsIt()
    {
        Start();
        Menu_Pause menu = MainScene.Get<Menu_Pause>();
        Assert.False(AudioListener.pause);
        Assert.Equal(1, AudioListener.volume);
        Assert.Same(menu.SoundOn, menu.SoundObj.sprite);
        MainScene.Click("Menu_Pause.Set_Sound");
        Assert.True(AudioListener.pause);
        Assert.Equal(0, AudioListener.volume);
        Assert.Same(menu.SoundOff, menu.SoundObj.sprite);
        // The sound choice survives a reload because it is stored as is_sound = 0.
        MainScene.Click("Menu_Pause.Go_RestartLevel");
        menu = MainScene.Get<Menu_Pause>();
        Assert.Same(menu.SoundOff, menu.SoundObj.sprite);
        Assert.Equal(0, PlayerPrefs.GetInt("is_sound"));
    }

    [Fact]
    public void PanelsStartHiddenAndShowAndHide()
    {
        Start();
        foreach (string panel in new[] { "Menu_Fon", "Menu_Pause", "Menu_Win", "Menu_Lose" })
        {
            GameObject obj = Host.Components.First(c => c.GetType().Name == panel).gameObject;
            // Only the background panel starts shown; the others start hidden until their
            // ShowForm.
            Assert.Equal(panel == "Menu_Fon", obj.activeSelf);
            MainScene.Click(panel + ".ShowForm");
            Assert.True(obj.activeSelf);
            MainScene.Click(panel + ".HideForm");
            Assert.False(obj.activeSelf);
        }
    }

    [Theory]
    [InlineData(2, 96, 0f, 1f, 1f)]
    [InlineData(16, 96, 1f, 192 / 255f, 192 / 255f)]
    [InlineData(256, 60, 0f, 1f, 128 / 255f)]
    [InlineData(300000, 42, 1f, 0f, 0f)]
    public void TileTextTintAndFontSizeFollowItsValueCappedAt131072(int value, int fontSize, float textShade, float green, float blue)
    {
        Start();
        Set(value);
        Tile tile = MainScene.Get<Game>().PanelForChips.GetChild(0).GetComponent<Tile>();
        // A value above 131072 is stored as 131072, as the 300000 case shows.
        Assert.Equal(Math.Min(value, 131072), tile.GetInt());
        Assert.Equal(tile.GetInt().ToString(), tile.Text.text);
        Assert.Equal(fontSize, tile.Text.fontSize);
        // The text colour's green channel tells black text (0) from white (1).
        Assert.Equal(textShade, tile.Text.color.g);
        Color tint = tile.GetComponent<SpriteRenderer>().color;
        Assert.Equal(new[] { 1f, green, blue }, new[] { tint.r, tint.g, tint.b });
    }

    [Fact]
    public void AdButtonsAskTheServerAndActOnlyOnAYesButCloseARefusedBanner()
    {
        Start();
        // The extra frame lets MainCanvas run its preload before the log is cleared, so only the
        // buttons' own calls remain.
        Host.Frame();
        log.GetStringBuilder().Clear();
        MainScene.Click("MainCanvas.CSJReward");
        MainScene.Click("MainCanvas.YLHSplash");
        // This refuses the banner slot of the network that YLHBanner uses and the full-screen slot
        // of the one that CSJFull uses. As a result, YLHBanner logs only CloseBannerAd and CSJFull
        // logs nothing.
        Environment.SetEnvironmentVariable("ADS_REFUSE", "优量汇:banner,穿山甲:插屏");
        MainScene.Click("MainCanvas.YLHBanner");
        MainScene.Click("MainCanvas.CSJFull");
        Assert.Equal(new[] { "YFAdvMgr.ShowExpressRewardAd(ChangShangJia)", "YFAdvMgr.LoadSplashAd(YouLiangHui)", "YFAdvMgr.CloseBannerAd(YouLiangHui)" }, Lines());
    }

    [Fact]
    public void MainCanvasPreloadsEveryAdFormatAFrameAfterStart()
    {
        Start();
        // Nothing is preloaded in the load frame itself; each format is loaded once in the frame
        // after.
        Assert.DoesNotContain("LoadExpress", log.ToString());
        Host.Frame();
        foreach (string format in new[] { "RewardAd", "FullScreenVideoAd", "BannerAd", "FeedAd" })
            Assert.Equal(1, Count("YFAdvMgr.LoadExpress" + format + "()"));
    }

    [Fact]
    public void ClearUserDataCallsTheAndroidAdLibrary()
    {
        Start();
        MainScene.Click("MainCanvas.ClearUserData");
        Assert.Equal(1, Count("Android com.yfyx.adunitylib.Unity2AndroidAD.ClearUserData()"));
    }

    [Fact]
    public void AndroidMessageGoesToTheLogOffAndroidAndToALongToastOnTheUiThreadOnIt()
    {
        AndroidMgr.ShowAndroidMessage("hello");
        // Off Android the message only goes to Debug.Log.
        Assert.Equal(new[] { "hello" }, Lines());
        log.GetStringBuilder().Clear();
        Application.platform = RuntimePlatform.Android;
        AndroidMgr.ShowAndroidMessage("hello");
        string activity = "com.unity3d.player.UnityPlayer.currentActivity";
        // The last argument is 0 because the stub's GetStatic returns a default int for
        // LENGTH_LONG. The runnable runs at once, so the toast lines follow runOnUiThread.
        string toast = "android.widget.Toast.makeText(" + activity + ".getApplicationContext(), hello, 0)";
        Assert.Equal(new[] { "Android " + activity, "Android " + activity + ".getApplicationContext()", "Android " + activity + ".runOnUiThread(runnable)",
            "Android android.widget.Toast.LENGTH_LONG", "Android " + toast, "Android " + toast + ".show()" }, Lines());
    }

    [Fact]
    public void CallAndroidMethodCallsItOnTheCurrentActivity()
    {
        AndroidMgr.CallAndroidMethod("finish");
        // Last is used because reaching the activity first logs the currentActivity lookup.
        Assert.Equal("Android com.unity3d.player.UnityPlayer.currentActivity.finish()", Lines().Last());
    }

    [Fact]
    public void MoveRules()
    {
        Game game = Start();
        // A spawned 4 never takes the score below 0.
        Set(0, 2);
        // Seed 12 makes the left swipe's spawn a 4, as the next assertion checks.
        UnityEngine.Random.InitState(12);
        MainScene.Swipe("left");
        Assert.Contains(4, Cells());
        Assert.Equal("0000000", game.Score.text);
        // A move that changes nothing spawns nothing.
        Set(2, 4);
        MainScene.Swipe("left");
        Assert.Equal(2, Cells().Count(v => v > 0));
        // A tile merges once per swipe, and again in the next one.
        Set(2, 2, 4);
        MainScene.Swipe("left");
        Assert.Equal(new[] { 4, 4 }, new[] { MainScene.Board()[0, 0], MainScene.Board()[0, 1] });
        MainScene.Swipe("left");
        Assert.Equal(8, MainScene.Board()[0, 0]);
        // A value at 131072 never merges.
        Set(131072, 131072);
        MainScene.Swipe("left");
        Assert.Equal(new[] { 131072, 131072 }, Cells().Where(v => v > 0));
    }
}
