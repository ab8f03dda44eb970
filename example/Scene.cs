/*
 * Creates the scene's objects in code and wires their serialized fields by reflection, as a saved
 * scene would. Add puts each script on a new object and records it by type in scripts. Set fills
 * chosen fields by hand first, so that Fill, which only touches fields that are still empty, gives
 * every other field the registered script of exactly that type or a new child. Every script is
 * added before the Fill loop, so cross references resolve whatever the order of creation. Buttons
 * are wired last, and Roots and Panels are what Program walks to show the screen.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AppAdvisory.ii;
using net.priririx.dotdouble;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game scene (build index 0) as the scene file would: the scripts, their serialized
/// fields and the buttons' OnClick lists.
/// </summary>
public static class Scene
{
    /// <summary>
    /// One script per type: a second Add of the same type replaces the first, and Fill then hands
    /// out only the later one.
    /// </summary>
    private static readonly Dictionary<Type, Component> scripts = new Dictionary<Type, Component>();

    /// <summary>
    /// Only objects added with no parent land here, so the scene's visible tree is Canvas,
    /// FriendRow and GameManager with their children.
    /// </summary>
    public static readonly List<GameObject> Roots = new List<GameObject>();
    public static readonly List<GameObject> Panels = new List<GameObject>();

    public static void Build()
    {
        // Cleared first, so each call starts from empty lists instead of keeping objects from an
        // earlier build.
        scripts.Clear();
        Roots.Clear();
        Panels.Clear();

        GUIController gui = Add<GUIController>("Canvas", null);
        GUIMainMenu menu = Panel<GUIMainMenu>(gui, "MainMenu");
        GUISettings settings = Panel<GUISettings>(gui, "Settings");
        GUIVkPanel vkPanel = Panel<GUIVkPanel>(gui, "VkPanel");
        GUIFriends friends = Panel<GUIFriends>(gui, "Friends");
        GUIActiveGame activeGame = Panel<GUIActiveGame>(gui, "ActiveGame");
        GUIGameFinish finish = Panel<GUIGameFinish>(gui, "FinishGame");
        GUIPopupWindow popup = Panel<GUIPopupWindow>(gui, "Popup");
        // Loading has no script, so Panel cannot be used: it is added to Panels by hand and set
        // into its GUIController field directly.
        GameObject loading = Make(gui.transform, "Loading", typeof(Transform)).gameObject;
        Panels.Add(loading);
        Set(gui, "guiLoadingPanel", loading);
        Set(gui, "guiActiveGame", activeGame.gameObject);

        // The friend row prefab, kept inactive in the scene.
        GUIVkUserValue row = Add<GUIVkUserValue>("FriendRow", null);
        row.gameObject.SetActive(false);
        Set(row, "inviteButton", AddButton(row, "Invite", null));

        GameManager game = Add<GameManager>("GameManager", null);
        // Shooter uses Make, not Add, so the CircleControllers are never registered and these
        // fields must be set by hand before Fill runs.
        Set(game, "topShooter", Shooter(game, "TopShooter", DotType.Top));
        Set(game, "bottomShooter", Shooter(game, "BottomShooter", DotType.Bottom));
        CircleController dot = Shooter(game, "Dot", DotType.Bottom);
        dot.gameObject.SetActive(false);
        Set(game, "dotPrefab", dot);
        Set(game, "schemes", new[] {
            new GameScheme { topColor = new Color32(231, 76, 60, 255), bottomColor = new Color32(52, 73, 94, 255), bgName = "Backgrounds/Red" },
            new GameScheme { topColor = new Color32(241, 196, 15, 255), bottomColor = new Color32(41, 128, 185, 255), bgName = "Backgrounds/Blue" } });
        Set(game, "successColor", new Color32(46, 204, 113, 255));
        // One blank clip per DotDoubleAudio name, in enum order, so GameManager's clips[(int)clip]
        // finds the clip of that name.
        Set(game, "clips", Array.ConvertAll(Enum.GetNames(typeof(DotDoubleAudio)), clip => new AudioClip { name = clip }));

        Set(menu, "noAdsButton", AddButton(menu, "NoAds", gui.ClickNoAds));
        Set(settings, "noAdsButton", AddButton(settings, "NoAds", gui.ClickNoAds));
        GameObject userInfo = Make(vkPanel.transform, "vkUserInfoPanel", typeof(Transform)).gameObject;
        Set(vkPanel, "vkUserInfoPanel", userInfo);
        Set(vkPanel, "firstNameLabel", Make(userInfo.transform, "firstNameLabel", typeof(Text)));
        Set(vkPanel, "secondNameLabel", Make(userInfo.transform, "secondNameLabel", typeof(Text)));
        Set(vkPanel, "avatarSprite", Make(userInfo.transform, "avatarSprite", typeof(Image)));
        Set(vkPanel, "groupVkOurGameButton", AddButton(vkPanel, "OurGroup", null));
        Set(vkPanel, "groupVkGameButton", AddButton(vkPanel, "GameGroup", null));
        Set(popup, "YesButton", AddButton(popup, "Yes", null));
        Set(popup, "NoButton", AddButton(popup, "No", null));
        // A copy is iterated, so the dictionary is not enumerated while Fill creates children and
        // components.
        foreach (Component script in new List<Component>(scripts.Values))
        {
            Fill((MonoBehaviour)script);
        }
        // The field was created as a child by the Fill loop above, so this must run after it.
        Get<Button>(popup, "OneYesButton").gameObject.SetActive(false);

        // vkLogin is a child Fill made for a GameObject field. Its GUILoginController is added
        // afterwards and filled on its own, without being registered by type.
        GameObject vkLogin = Get<GameObject>(menu, "vkLogin");
        Fill(vkLogin.AddComponent<GUILoginController>());
        AddButton(vkLogin.transform, "Login", gui.ClickToLoginVk);
        AddButton(menu, "PlayGame", gui.ClickPlayGame);
        AddButton(menu, "Sound", menu.ClickSoundButton);
        AddButton(menu, "VkPanel", menu.ClickVkPanelButton);
        AddButton(menu, "RateTable", gui.ClickToRateTable);
        AddButton(menu, "Share", gui.ClickShareButton);
        AddButton(menu, "Settings", () => GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Settings));

        AddButton(settings, "RestorePurchases", gui.ClickRestorePurchases);
        AddButton(settings, "Menu", gui.ClickToMainMenu);

        AddButton(activeGame, "GameArea", activeGame.ClickGameArea);
        AddButton(activeGame, "Home", activeGame.ClickHomeButton);
        AddButton(Get<RectTransform>(activeGame, "prevLevelPanel"), "Prev", activeGame.ClickPrevLevel);
        AddButton(Get<RectTransform>(activeGame, "nextLevelPanel"), "Next", activeGame.ClickNextLevel);
        // The Unlock button goes on the object Fill already made for this field, not on a new
        // child, so the control has no Text child, and it is renamed so Click can find it by name.
        GameObject unlock = Get<RectTransform>(activeGame, "buttonUnlock").gameObject;
        unlock.name = "Unlock";
        unlock.AddComponent<Button>().onClick.AddListener(activeGame.ClickUnlockButton);

        AddButton(Get<GameObject>(vkPanel, "vkLoginPanel").transform, "Login", gui.ClickToLoginVk);
        AddButton(userInfo.transform, "Logout", gui.ClickToLogoutVk);
        AddButton(Get<GameObject>(vkPanel, "vkInviteFriendsPanel").transform, "Friends", vkPanel.ClickToVkFriendsButton);
        AddButton(vkPanel, "Menu", gui.ClickToMainMenu);

        // Back reuses the main menu's VK panel handler.
        AddButton(friends, "Back", menu.ClickVkPanelButton);
        // The Menu case of GUIController leaves the friends panel as it is, so its button hides it.
        AddButton(friends, "Menu", gui.ClickToMainMenu).onClick.AddListener(() => friends.gameObject.SetActive(false));

        AddButton(finish, "RateUs", finish.RateUs);
        AddButton(finish, "Next", finish.ClickNextLevel);
        AddButton(finish, "Prev", finish.ClickPrevLevel);
        AddButton(finish, "Share", gui.ClickShareButton);
        AddButton(finish, "Menu", gui.ClickToMainMenu);

        // Every panel, Loading included, starts inactive at the end of the build, whatever state
        // building left it in.
        Panels.ForEach(panel => panel.SetActive(false));
    }

    /// <summary>
    /// Puts a new T under parent, registers it by type and makes it a root when parent is null.
    /// </summary>
    private static T Add<T>(string name, Transform parent) where T : MonoBehaviour
    {
        T script = (T)Make(parent, name, typeof(T));
        scripts[typeof(T)] = script;
        if (parent == null)
        {
            Roots.Add(script.gameObject);
        }
        return script;
    }

    private static T Panel<T>(GUIController gui, string name) where T : MonoBehaviour
    {
        T panel = Add<T>(name, gui.transform);
        Panels.Add(panel.gameObject);
        return panel;
    }

    /// <summary>
    /// Type is set before Fill, and DontRotate is added only after Fill, since CircleText is a
    /// child Fill creates.
    /// </summary>
    private static CircleController Shooter(GameManager game, string name, DotType type)
    {
        CircleController shooter = (CircleController)Make(game.transform, name, typeof(CircleController));
        shooter.Type = type;
        Fill(shooter);
        shooter.CircleText.gameObject.AddComponent<DontRotate>();
        return shooter;
    }

    /// <summary>
    /// With a null onClick the button is created without a listener, for scripts that add their own
    /// or take it through a field.
    /// </summary>
    private static Button AddButton(Component parent, string name, UnityAction onClick)
    {
        Button button = (Button)Make(parent.transform, name, typeof(Button));
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// A new child with a component of that type; a button gets a Text child, as the engine's default
    /// button has.
    /// </summary>
    private static Component Make(Transform parent, string name, Type type)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        if (type == typeof(Button))
        {
            Make(go.transform, "Text", typeof(Text));
        }
        // A GameObject already has a Transform, so Transform types return it, and every other type
        // gets a new component. A Button's Text child is made before the Button itself.
        return typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
    }

    /// <summary>
    /// Fills each serialized field still empty: the scene's script of that type, else a new child
    /// named after the field; sprites and clips are blank placeholders named after the field.
    /// </summary>
    private static void Fill(MonoBehaviour script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type type = f.FieldType;
            Component found;
            // && binds tighter than ||: a private field without SerializeField is skipped, and so
            // is any field that already holds an object. Fields of other types, such as arrays and
            // structs, fall through and match no branch.
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(script) is Object o && o != null)
            {
                continue;
            }
            if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                Object asset = (Object)Activator.CreateInstance(type);
                asset.name = f.Name;
                f.SetValue(script, asset);
            }
            else if (scripts.TryGetValue(type, out found))
            {
                f.SetValue(script, found);
            }
            else if (type == typeof(GameObject))
            {
                f.SetValue(script, Make(script.transform, f.Name, typeof(Transform)).gameObject);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                // Any other component type gets a new child carrying that component, named after
                // the field.
                f.SetValue(script, Make(script.transform, f.Name, type));
            }
        }
    }

    private static void Set(object script, string field, object value)
    {
        // GetField returns null for an unknown name or a private field of a base class, and the
        // call then throws NullReferenceException.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
    }

    private static T Get<T>(object script, string field)
    {
        // Same lookup as Set; the cast throws InvalidCastException when the field holds another
        // type.
        return (T)script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(script);
    }
}
