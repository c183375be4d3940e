// Stand-in for the engine's scene files: each builder makes the objects, components and prefabs that the scripts'
// public fields expect, wired as the scene would wire them. Prefabs sit under the inactive object Prefabs.
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The logo is made a child of the object that holds the SplashScreen script.
    /// </summary>
    public static void Splash()
    {
        SplashScreen splash = Make("Splash").AddComponent<SplashScreen>();
        splash.logo = Make<Image>("Logo", splash.gameObject);
    }

    public static void MainMenu()
    {
        GameObject prefabs = Make("Prefabs");
        // Templates sit under an inactive parent, so Engine.All never starts or updates them and
        // Show skips them. They are active themselves, so clones made under another parent start
        // active.
        prefabs.SetActive(false);
        SongButton songButton = Make<SongButton>("SongButton", prefabs);
        // The background image goes on the button's own object, and title and star become its
        // children.
        songButton.imgBG = songButton.gameObject.AddComponent<Image>();
        songButton.titleText = Make<Text>("Title", songButton.gameObject);
        songButton.imgStar = Make<Image>("Star", songButton.gameObject);

        // A null parent leaves the object as a scene root.
        BackgroundAnimations background = Make<BackgroundAnimations>("Background", null);
        background.horizontal = Enumerable.Range(0, 3).Select(i => Make<Image>("Shape" + i, background.gameObject).GetComponent<RectTransform>()).ToArray();
        // An empty array rather than null, so a script that walks vertical finds nothing to move.
        background.vertical = new RectTransform[0];

        GameObject menu = Make("Menu");
        menu.AddComponent<InitializeAdmob>();
        menu.AddComponent<BannerAds>();
        MainMenuController controller = menu.AddComponent<MainMenuController>();
        controller.button = songButton.gameObject;
        controller.totalScoreText = Make<Text>("TotalScore", menu);
        controller.selectType = Make("SelectType", menu);
        controller.selectSong = Make("SelectSong", menu);
        controller.scrollView = Make("ScrollView", controller.selectSong);
        controller.selectMode = Make("SelectMode", menu);
        // Only SelectType starts visible; SelectSong, with its ScrollView, and SelectMode start
        // inactive.
        controller.selectSong.SetActive(false);
        controller.selectMode.SetActive(false);
    }

    public static void GameScene()
    {
        GameObject prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        // Both tile templates share this one Sparkle. It lies outside their trees, so
        // Instantiate's remap leaves each clone pointing at the template itself, not at a copy.
        GameObject sparkle = Make<Image>("Sparkle", prefabs).gameObject;

        RectTransform row = Make<TilesRow>("Row", prefabs).GetComponent<RectTransform>();
        // Anchors spread across the full width and meet at mid-height. Under Game, a row is 0 +
        // 600 × (1 − 0) = 600 wide and 150 + 900 × 0 = 150 high.
        row.anchorMin = new Vector2(0, 0.5f);
        row.anchorMax = new Vector2(1, 0.5f);
        row.sizeDelta = new Vector2(0, 150);

        PianoTile tile = Tile<PianoTile>("Tile", prefabs);
        // This reference points at a component on the tile's own object, so a clone gets its own
        // DOTweenAnimation after remapping.
        tile.dotAnim = tile.GetComponent<DOTweenAnimation>();
        tile.sparkle = sparkle;
        tile.gameObject.AddComponent<CanvasGroup>();
        tile.imgInsideTile = Make<Image>("Inside", tile.gameObject);
        // The inner image starts black and opaque.
        tile.imgInsideTile.color = new Color(0, 0, 0, 1);
        tile.bombImg = Make<Image>("Bomb", tile.gameObject);
        // The bomb image exists on every tile but starts disabled.
        tile.bombImg.enabled = false;

        MultiPianoTile holdTile = Tile<MultiPianoTile>("HoldTile", prefabs);
        holdTile.dotAnim = holdTile.GetComponent<DOTweenAnimation>();
        holdTile.sparkle = sparkle;
        // EffectParent stretches over the whole hold tile.
        holdTile.effectParent = Make("EffectParent", holdTile.gameObject).GetComponent<RectTransform>();
        holdTile.effectParent.anchorMin = new Vector2(0, 0);
        holdTile.effectParent.anchorMax = new Vector2(1, 1);
        holdTile.effect = Make<Image>("Effect", holdTile.effectParent.gameObject).GetComponent<RectTransform>();
        // The effect is 150 wide and, with a sizeDelta.y of 0, as high as EffectParent.
        holdTile.effect.sizeDelta = new Vector2(150, 0);
        holdTile.ring = Make<Image>("Ring", holdTile.gameObject);

        Image backgroundImage = Make<Image>("Background", null);

        GameObject game = Make("Game");
        // With a 600-wide row and 150-wide tiles, TilesRow's (i − 1.5) × 150 places the four
        // columns at x = −225, −75, 75 and 225, edge to edge.
        game.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 900);
        PianoTilesController controller = game.AddComponent<PianoTilesController>();
        controller.interAds = game.AddComponent<InterstitialAds>();
        controller.row = row.gameObject;
        controller.tile = tile.gameObject;
        controller.multiTile = holdTile.gameObject;
        // The START label template; CreateFirstRow clones it onto the first tile to tap.
        controller.startText = Make<Text>("StartText", prefabs).gameObject;
        controller.startText.GetComponent<Text>().text = "START";
        controller.imgBG = backgroundImage;

        UIController ui = Make<UIController>("UI", null);
        ui.songTitleText = Make<Text>("SongTitle", ui.gameObject);
        ui.scoreText = Make<Text>("Score", ui.gameObject);
        ui.bestScoreText = Make<Text>("BestScore", ui.gameObject);
        ui.bottomPanel = Make("BottomPanel", ui.gameObject);
        ui.timeBar = Make<Image>("TimeBar", ui.gameObject);
        // The time bar and the game-over panel stay hidden until UIController turns them on.
        ui.timeBar.gameObject.SetActive(false);
        ui.gameOverPanel = Make("GameOver", ui.gameObject);
        ui.gameOverScoreText = Make<Text>("Score", ui.gameOverPanel);
        ui.gameOverPanel.SetActive(false);
        controller.uiController = ui;
        // A root with this exact name is what Player.Send checks, so making controller.input
        // inactive stops taps from reaching tiles.
        controller.input = Make("EventSystem");
    }

    // A tile prefab, 150 wide and as high as its row.
    static T Tile<T>(string name, GameObject prefabs) where T : Component
    {
        T tile = Make<T>(name, prefabs);
        tile.gameObject.AddComponent<Animation>();
        tile.gameObject.AddComponent<Image>();
        tile.gameObject.AddComponent<DOTweenAnimation>();
        RectTransform rect = tile.GetComponent<RectTransform>();
        // A tile is 150 + 0 × 0 = 150 wide, and with vertical anchors 0 to 1 it is as high as its
        // parent row.
        rect.anchorMin = new Vector2(0.5f, 0);
        rect.anchorMax = new Vector2(0.5f, 1);
        rect.sizeDelta = new Vector2(150, 0);
        return tile;
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    static T Make<T>(string name, GameObject parent) where T : Component => Make(name, parent).AddComponent<T>();
}
