// The scene, as the engine would load it: the objects named as the scripts find them, the project's
// components on them and every inspector field wired. Engine scene files are not written.
using UnityEngine;

public static class Scene
{
    public static void Build()
    {
        // Everything in this block runs while Host.loading is set, so no Awake or OnEnable fires
        // until every field below is wired; then the active roots are activated together.
        Host.Load(() =>
        {
            var controllerObj = New("GameController");
            var controller = controllerObj.AddComponent<GameController>();
            controller.title = "Tube puzzle";
            controller.description = "Turn the cells until every tube lines up & the boilers run";
            controller.imageUrl = "https://example.com/icon.png";
            controller.url = "https://example.com/game";
            controller.facebookAppId = "0";
            controller.winter = true;
            controllerObj.AddComponent<CompleteProject.Purchaser>();

            var ga = New("GAv4");
            // The tracker sits on the same object, named GAv4 because Level finds it by that name.
            ga.AddComponent<SetGoogleAnalytics>().googleAnalytics = ga.AddComponent<GoogleAnalyticsV4>();

            var menu = New("MainMenu");
            var menuScript = menu.AddComponent<MainMenuScript>();
            menuScript.controller = controller;
            Button("ButtonPlay", menu).AddComponent<LoadPackIndex>();
            // Starts inactive, so its button can be found only once the window is opened.
            menuScript.continueWnd = New("ContinueWnd", menu, false);
            Button("ButtonContinue", menuScript.continueWnd).AddComponent<LoadPackIndex>();
            var reminder = New("ToggleNotification", menu);
            // The toggle is added before the notification script, so a click flips value first and
            // that script then reads the new state.
            reminder.AddComponent<UIToggle>().value = true;
            reminder.AddComponent<AndroidNotificationSystem>();

            // Inactive root: its scripts get Awake and OnEnable only when a command or script
            // opens it.
            var map = New("MapWnd", null, false);
            var mapScript = map.AddComponent<Map>();
            mapScript.controller = controller;
            mapScript.parentCell = New("Container", New("Scroll", map)).transform;
            mapScript.parentCell.gameObject.AddComponent<UIWidget>();
            Button("Levels10", map);
            var openLevels = New("ToggleOpenLevels", map);
            openLevels.AddComponent<UIToggle>();
            openLevels.AddComponent<OpenLevels>().map = mapScript;
            // Built without a parent and then made a prefab below: it leaves the object list, so
            // Find never sees it and only Map's copies run; Step's fields point at its own
            // children, and Clone redirects them to each copy's children.
            var mapCell = Button("MapCell", null);
            var step = mapCell.AddComponent<Step>();
            step.closed_img = New("Closed", mapCell);
            step.done_img = New("Done", mapCell);
            step.next_img = New("Next", mapCell);
            step.level_label = Label("Label", mapCell).gameObject;
            mapScript.mapCell = Host.Prefab(mapCell);

            var levelWnd = New("LevelWnd", null, false);
            var level = levelWnd.AddComponent<Level>();
            mapScript.wndLevel = levelWnd;
            // The board lies 100 below the window's origin; Level places the cells relative to it.
            level.board = New("Board", levelWnd).transform;
            level.board.localPosition = new Vector3(0f, -100f, 0f);
            var prompt = Button("ButtonPrompt", levelWnd).AddComponent<Prompt>();
            level.count_prompt = Label("CountPrompt", prompt.gameObject);
            var number = Label("LevelNumber", levelWnd).gameObject;
            number.AddComponent<UILocalize>();
            number.AddComponent<UpdateNumberLevel>();
            level.timer = Label("Timer", levelWnd);
            level.ad_block = New("AdBottomBlock", levelWnd);
            var mechanismWnd = New("MechanismWnd", levelWnd);
            var mechanism = mechanismWnd.AddComponent<Mechanism>();
            level.mechanism = mechanism;
            // Two inactive mechanisms, each with a Gear tween in group 0 lasting 2 s and a Glow
            // tween in group 1 lasting 1 s.
            mechanism.mechanism = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                mechanism.mechanism[i] = New("Mechanism" + (i + 1), mechanismWnd, false);
                Tween("Gear", mechanism.mechanism[i], 0, 2f);
                Tween("Glow", mechanism.mechanism[i], 1, 1f);
            }
            mechanism.boilers = new GameObject[3];
            // Three inactive boilers, each 60 high with a 1.5 s Steam tween.
            for (int i = 0; i < 3; i++)
            {
                mechanism.boilers[i] = New("Boiler" + (i + 1), mechanismWnd, false);
                mechanism.boilers[i].AddComponent<UISprite>().height = 60;
                Tween("Steam", mechanism.boilers[i], 0, 1.5f);
            }
            var cell = New("Cell");
            // 150 high, the same vertical step as the places in Level's first template.
            cell.AddComponent<UISprite>().height = 150;
            cell.AddComponent<CellData>();
            var lamps = cell.AddComponent<CellGetChild>();
            lamps.light_img = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                lamps.light_img[i] = New("Light" + i, cell, false);
                // The lamps start hidden and their tweens off, so nothing advances until a tween
                // is played.
                lamps.light_img[i].AddComponent<TweenColor>().enabled = false;
            }
            // Level copies this prefab once for each place in the level's template.
            level.cell = Host.Prefab(cell);

            var shop = New("ShopWnd", null, false);
            var shopScript = shop.AddComponent<Shop>();
            shop.AddComponent<SetActiveGO>();
            prompt.wndShop = shop;
            // The shop gets the controller's object, not its GameController component.
            shopScript.controller = controllerObj;
            shopScript.wndLevel = levelWnd;
            shopScript.wndMechanism = mechanismWnd;
            shopScript.tutorial_share = New("TutorialShare", shop, false);
            shopScript.unlimRemoveAdsButton = Button("UnlimRemoveAdsShop", shop);
            shopScript.restoreButton = Button("ButtonRestore", shop);
            Label("CountPromptShop", shop);
            Button("ButtonShare", shop);
            Button("ButtonUnlimit", shop);
            New("MotivateShopWnd", shop).AddComponent<SetActiveGO>();

            var packages = New("PackagesWnd", null, false);
            var score = packages.AddComponent<UpdateScore>();
            score.score = new[] { Label("Score1", packages).gameObject, Label("Score2", packages).gameObject, Label("Score3", packages).gameObject };
            score.buttons = new[] { Button("ButtonPack2", packages), Button("ButtonPack3", packages), Button("UnlimRemoveAdsPack", packages) };
            score.icons = new[] { New("IconPack2", packages), New("IconPack2Stars", packages) };
            score.lights = new[] { New("LightPack2", packages, false), New("LightPack3", packages) };
            score.price_pack3 = New("PricePack3", packages);
            // The order matches GameController's window list: menu, level, map, packages.
            controller.windows = new[] { menu, levelWnd, map, packages };

            var winter = New("Winter");
            winter.AddComponent<Winter>();
            New("Snow", winter);
        });
    }

    /// <summary>
    /// Sets the parent first, then the active flag; during loading neither step runs any script.
    /// </summary>
    static GameObject New(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static GameObject Button(string name, GameObject parent)
    {
        var go = New(name, parent);
        go.AddComponent<UIButton>();
        return go;
    }

    static UILabel Label(string name, GameObject parent)
    {
        return New(name, parent).AddComponent<UILabel>();
    }

    /// <summary>
    /// A tween in its own child object, with its group and duration set for the mechanism and
    /// boiler animations.
    /// </summary>
    static void Tween(string name, GameObject parent, int group, float duration)
    {
        var tween = New(name, parent).AddComponent<TweenColor>();
        tween.tweenGroup = group;
        tween.duration = duration;
    }
}
