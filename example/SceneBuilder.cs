// The example host's scene: what Unity's scene and prefab files hold for the game, built in code
// on the stand-in engine (blank placeholder art), then started as Unity starts it.
using System;
using UnityEngine;
using Stubs;

public static class SceneBuilder
{
    // Each line: a path under "UI Root", then the components its object carries.
    static readonly string[] m_kUI =
    {
        "UITitle:UITitle", "UITitle/TouchDisabled", "UITitle/TopRight/BtIosGameService", "UITitle/TopRight/BtAndroidGameService", "UITitle/Panel/SetExitObjects",
        "UIFade:UIFade", "UIFade/Fade:UI2DSprite", "UIFade/Fade/LbMessage:UILabel",
        "UIPause:UIPause", "UIPause/CharHead:TweenPosition", "UIPause/CharHand:TweenPosition", "UIPause/CharBody:TweenAlpha", "UIPause/SpPause:TweenAlpha",
        "UIGameService:UIGameService", "UIGameService/BtIosLeaderboards", "UIGameService/BtIosAchievements", "UIGameService/BtAndroidLeaderboards", "UIGameService/BtAndroidAchievements",
        "UISetting:UISetting", "UISetting/BtSoundOn", "UISetting/BtSoundOff", "UISetting/TouchDisabled",
        "UIGame:UIGame", "UIGame/Ground", "UIGame/GameBoard/GameLbPanel/LbMove:UILabel", "UIGame/GameBoard/GameLbPanel/LbRecord/LbMinute:UILabel",
        "UIGame/GameBoard/GameLbPanel/LbRecord/LbSecond:UILabel", "UIGame/LbMagicNum:UILabel", "UIGame/GameBoard/IconPress", "UIGame/TouchDisabled:UIButton",
        "UIGame/UIChange", "UIGame/SpReady", "UIGame/SpGo", "UIGame/SpReadyBg", "UIGame/GameBoard/SetExitObjects/CharHand:UI2DSprite",
        "UIGame/GameBoard/SetExitObjects/CharHead:UI2DSprite", "UIGame/SpExclam", "UIGame/TopLeft/BtReSet", "UIGame/ChallengeClear/SpLbBack/LbScore:UILabel",
        "UIGame/GameBoard/BgAlert", "UIGame/GameBoard/ChallengeObjects/CharHead:Animator", "UIGame/GameOverPopUp", "UIGame/BtMagic:Animator",
        "UIMode:UIMode", "UIMode/Panel/SetExitObjects",
        "UIResult:UIResult", "UIResult/MovePanel/LbMove:UILabel", "UIResult/MovePanel/LbMoves:UILabel", "UIResult/TimePanel/LbMinute:UILabel", "UIResult/TimePanel/LbSecond:UILabel",
        "UIResult/InnerPanel/BestMove/LbMove:UILabel", "UIResult/InnerPanel/BestMove/SpNew", "UIResult/InnerPanel/BestRecord/LbMinute:UILabel",
        "UIResult/InnerPanel/BestRecord/LbSecond:UILabel", "UIResult/InnerPanel/BestRecord/SpNew", "UIResult/InnerPanel/LbTitle:UILabel", "UIResult/InnerPanel/LbTime:UILabel",
        "UIResult/InnerPanel/LbBestMoves:UILabel", "UIResult/InnerPanel/LbBestTime:UILabel", "UIResult/LbScore:UILabel", "UIResult/InnerPanel/SpScoreNew",
        "UIResult/InnerPanel/BtNext:UIButton,UIButtonScale", "UIResult/InnerPanel/BtFreeGift", "UIResult/InnerPanel/ShareFree", "UIResult/SetExitObjects/CharHead:UI2DSprite",
        "UIResult/SetExitObjects/CharHead/CharHand:UI2DSprite", "UIResult/GiftBoard:TweenPosition", "UIResult/SetChallengeChar", "UIResult/BoardBgSet/challengeBoardBg",
        "UIResult/BoardBgSet/BoardBg", "UIResult/TopLeft/BtIosGameService", "UIResult/TopLeft/BtAndroidGameService", "UIResult/PaperSet",
        "UIStore:UIStore",
        "UIExit:UIExit", "UIExit/CharHead:TweenPosition", "UIExit/CharHand:TweenPosition", "UIExit/CharBody:TweenAlpha", "UIExit/SPExit:TweenAlpha",
        "UIHowToPlay:UIHowToPlay,HowToDrag", "UIHowToPlay/TouchDisabledPanel", "UIHowToPlay/StartPageSet", "UIHowToPlay/SecondPageSet", "UIHowToPlay/EndPageSet",
    };

    // Builds the scene and the prefabs, then lets it start: GameMain.Awake runs.
    public static void Build()
    {
        Driver.LoadScene(() =>
        {
            // The only camera built here; Program's tap converts tile positions to screen points
            // through Camera.main.
            new GameObject("Main Camera").AddComponent<Camera>();

            GameObject sound = new GameObject("Sound Root");
            // Eight bare AudioSource objects, Fx1 to Fx8.
            for (int n = 1; n <= 8; n++)
                make(sound, "Fx" + n, "AudioSource");

            GameObject ui = new GameObject("UI Root");
            foreach (string line in m_kUI)
            {
                string[] parts = line.Split(':');
                make(ui, parts[0], parts.Length > 1 ? parts[1] : string.Empty);
            }
            // Six mode entries, Mode3 through Mode8 inclusive, each with Bt, Bt/Locked and
            // Bt/Play_CharHand under it.
            for (int n = 3; n <= 8; n++)
            {
                make(ui, "UIMode/Mode" + n, "Animator");
                make(ui, "UIMode/Mode" + n + "/Bt", "UIModeBT,UIButtonScale");
                make(ui, "UIMode/Mode" + n + "/Bt/Locked", string.Empty);
                make(ui, "UIMode/Mode" + n + "/Bt/Play_CharHand", "UI2DSprite");
            }
            // Runs after every screen exists: of UI Root's direct children only UITitle stays
            // active, while deeper objects keep their own flags.
            for (int n = 0; n < ui.transform.childCount; n++)
                ui.transform.GetChild(n).gameObject.SetActive(ui.transform.GetChild(n).name == "UITitle");

            GameObject block = new GameObject("PuzzleBlock");
            // An empty path makes make return the block object itself, so these components go onto
            // it in this order.
            make(block, string.Empty, "SpriteRenderer,BoxCollider2D,TouchColliderObject,Animator,PuzzleBlock");
            block.GetComponent<SpriteRenderer>().sprite = placeholder(150);
            // 1.5 units square, the area a 150-pixel sprite covers at Unity's default of 100
            // pixels per unit.
            block.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            make(block, "SNum0", "SpriteRenderer");
            make(block, "SNum1", "SpriteRenderer");
            make(block, "LbNum", "TextMesh");
            Driver.RegisterPrefab("Prefabs/PuzzleBlock", block);

            GameObject board = new GameObject("PuzzleBoard");
            // The board prefab keeps a reference to the block prefab, as a saved prefab would link
            // it.
            board.AddComponent<PuzzleBoard>().PuzzleBlock = block;
            make(board, "Bg", "SpriteRenderer").GetComponent<SpriteRenderer>().sprite = placeholder(40);
            Driver.RegisterPrefab("Prefabs/PuzzleBoard", board);

            GameObject paper = new GameObject("Paper");
            make(paper, "Sprite", "SpriteRenderer");
            Driver.RegisterPrefab("Prefabs/Paper", paper);

            // Added last, so the camera, sound, UI and all three prefabs exist before GameMain
            // does.
            new GameObject("GameMain").AddComponent<GameMain>();
        });
    }

    // Finds or makes the object at a path under the parent, and adds the named components.
    static GameObject make(GameObject parent, string path, string components)
    {
        Transform node = parent.transform;
        // An empty path skips this loop and works on the parent itself. An existing child of that
        // name is reused, so lines sharing a prefix, such as the UIGame/GameBoard ones, build one
        // tree, and two lines with one path add to one object.
        foreach (string name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            Transform child = node.FindChild(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.parent = node;
            }
            node = child;
        }
        foreach (string component in components.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            // The first match wins. A line naming AudioSource, for instance, tries AudioSource and
            // then PelbeLor.AudioSource in SlideTheNumber, then AudioSource and then
            // UnityEngine.AudioSource in Stubs. A name found in none leaves type null, and
            // MakeGenericMethod then throws, stopping the build.
            Type type = Type.GetType(component + ", SlideTheNumber") ?? Type.GetType("PelbeLor." + component + ", SlideTheNumber")
                ?? Type.GetType(component + ", Stubs") ?? Type.GetType("UnityEngine." + component + ", Stubs");
            // AddComponent<T> is called through reflection because the type is known only from the
            // string at run time.
            typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(node.gameObject, null);
        }
        return node.gameObject;
    }

    static Sprite placeholder(int size)
    {
        // A blank size-by-size texture, with the sprite covering all of it and its pivot at the
        // center.
        return Sprite.Create(new Texture2D(size, size, TextureFormat.RGB24, false), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
    }
}
