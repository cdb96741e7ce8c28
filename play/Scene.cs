/*
 * Builds in code what a Unity scene file would hold. Load first registers placeholder materials, a
 * texture and two prefabs under the Resources paths the scripts load from. It then creates the
 * root objects through Make, sets their components' fields, and builds the four UI panels into
 * UIManger's uiBase slots 0 to 3. Only at the end are the listed roots switched on.
 */
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part of loading the game's scene: the prefabs and blank placeholder assets
/// the scripts load, and the scene objects with their components and inspector values.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Layer of the trail pieces, the only colliders that block the pathfinding grid.
    /// </summary>
    const int TrailLayer = 10;

    public static void Load()
    {
        Engine.Clear();
        Resources.Add("Skins/Cube", new Material(Shader.Find("Standard")) { name = "Cube" });
        Resources.Add("line", new Material(Shader.Find("Sprites/Default")) { name = "line" });
        Resources.Add("Image/Bg", new Texture { name = "Bg" });
        Resources.Add("Prefabs/Shadow", TrailPiecePrefab());
        Resources.Add("Prefabs/headModel/Cube", HeadPrefab());

        // Objects are made inactive and switched on at the end, so every Awake sees the inspector
        // values, as when Unity loads a scene.
        var scene = new List<GameObject>();
        // Roots go into the scene list and start inactive. A child is parented with
        // worldPositionStays false, so it keeps its local transform as made, and it stays inactive
        // through its root until the final loop. rect gives the object a RectTransform from
        // creation.
        GameObject Make(string name, Transform parent = null, bool rect = false)
        {
            var go = new GameObject(name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            if (parent == null)
            {
                go.SetActive(false);
                scene.Add(go);
            }
            else
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 8;
        var follow = camera.AddComponent<CameraFollow>();

        GameObject gameOverCamera = Make("GameOverCamera");
        gameOverCamera.transform.position = new Vector3(0, 0, -10);
        gameOverCamera.AddComponent<Camera>();

        // The map stays inactive until Main.StartGame switches it on.
        GameObject map = Make("Map");
        // Make listed the map as a root, and taking it out here keeps the final loop from
        // activating it.
        scene.Remove(map);
        var mapScript = map.AddComponent<Map>();
        mapScript._playPrefabs = PlayerPrefab();
        mapScript.NbPlayers = 6;
        var main = Make("Main").AddComponent<Main>();
        main.m_Map = mapScript;
        main.m_Player_Cam = follow;

        Make("ZoneManager").AddComponent<ZoneManager>();
        Make("ColorManager").AddComponent<ColorManager>();
        Make("UmengManager").AddComponent<UmengManager>();
        GameObject astar = Make("AstarPath");
        // This sets 28 by 28 nodes of size 1.
        astar.AddComponent<AstarPath>().data.gridGraph.SetDimensions(28, 28, 1);
        // 1 << TrailLayer is 1024, the single bit for layer 10.
        astar.GetComponent<AstarPath>().data.gridGraph.collisionMask = 1 << TrailLayer;

        var pools = Make("PoolManger").AddComponent<PoolManger>();
        pools.TrailPool = Pool("TrailPool", pools.transform, Engine.NewPrefab("Trail"));
        pools.TrailMaskPool = Pool("TrailMaskPool", pools.transform, Engine.NewPrefab("TrailMask"));
        GameObject fx = Engine.NewPrefab("DestroyFX");
        fx.AddComponent<ParticleSystem>();
        pools.DestroyFXPool = Pool("DestroyFXPool", pools.transform, fx);

        var modelShow = Make("UIModelShow").AddComponent<UIModelShow>();
        // Make with a parent creates a child, so the cube is not a root and becomes active
        // together with UIModelShow.
        modelShow.cube = Make("Cube", modelShow.transform);
        modelShow.cube.AddComponent<MeshRenderer>();

        GameObject canvas = Make("Canvas", null, true);
        var ui = canvas.AddComponent<UIManger>();
        ui.GameOverCamera = gameOverCamera;
        // Walks the slash-separated path from the panel. It reuses a child of that name when
        // Transform.Find has one and creates a RectTransform child otherwise, so
        // "InputName/Placeholder" finds the InputName made just before and adds Placeholder under
        // it.
        Transform Child(GameObject panel, string path)
        {
            Transform t = panel.transform;
            foreach (string part in path.Split('/'))
            {
                t = t.Find(part) ?? Make(part, t, true).transform;
            }
            return t;
        }
        T Add<T>(GameObject panel, string path) where T : Component
        {
            return Child(panel, path).gameObject.AddComponent<T>();
        }
        // Stores the panel's UIBase in slot index of ui.uiBase, which must already have room for
        // it. Program.Find and Show visit panels in this slot order. Every panel gets the 1080 by
        // 1920 size and a GraphicRaycaster.
        GameObject Panel<T>(string name, int index) where T : UIBase
        {
            GameObject panel = Make(name, canvas.transform, true);
            panel.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            ui.uiBase[index] = panel.AddComponent<T>();
            ui.uiBase[index].Graphics = panel.AddComponent<GraphicRaycaster>();
            return panel;
        }

        GameObject uiMain = Panel<UImain>("UImain", 0);
        // The placeholder is a Text child, which Program.ShowWidgets casts it back to.
        Add<InputField>(uiMain, "InputName").placeholder = Add<Text>(uiMain, "InputName/Placeholder");
        Add<Slider>(uiMain, "PlayerScore");
        Add<Text>(uiMain, "ShowScore");
        Add<Button>(uiMain, "StartBtn");

        GameObject uiGame = Panel<UIGame>("UIGame", 1);
        Add<Text>(uiGame, "UpdateScore");
        Add<Scrollbar>(uiGame, "UpdateProgress");
        Add<Text>(uiGame, "UpdateProgress/Text");
        Add<Text>(uiGame, "UpdateKillNum");
        // Rank1 to Rank4 sit under one GameObject container, each a Scrollbar with a Text child.
        for (int i = 1; i <= 4; i++)
        {
            Add<Scrollbar>(uiGame, "GameObject/Rank" + i);
            Add<Text>(uiGame, "GameObject/Rank" + i + "/Text");
        }
        Add<Text>(uiGame, "Text");
        Add<Text>(uiGame, "textKill");

        GameObject uiEnd = Panel<UIEnd>("UIEnd", 2);
        Add<Text>(uiEnd, "KillNum");
        Add<Text>(uiEnd, "Score");
        Add<Button>(uiEnd, "HomeBtn");

        GameObject uiAD = Panel<UIAD>("UIAD", 3);
        // UIManger also keeps the ad panel's GameObject directly, apart from its uiBase slot.
        ui.UIAD = uiAD;
        Add<Button>(uiAD, "Relive");
        Add<Text>(uiAD, "Text").text = "5";
        Add<Image>(uiAD, "Hp");
        Add<Button>(uiAD, "Continue");

        // Only roots are switched on. Children were never deactivated, so they become active with
        // their root.
        foreach (GameObject go in scene)
        {
            go.SetActive(true);
        }
    }

    /// <summary>
    /// The pool object is parented without keeping its world position and is given an empty array,
    /// not null.
    /// </summary>
    static ObjectPool Pool(string name, Transform parent, GameObject prefab)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        var pool = go.AddComponent<ObjectPool>();
        pool.m_prefab = prefab;
        pool.m_pool = new GameObject[0];
        return pool;
    }

    /// <summary>
    /// A player: a trigger circle for the zones, a seeker for the bots' paths, and a head child
    /// whose trigger runs into trails.
    /// </summary>
    static GameObject PlayerPrefab()
    {
        GameObject player = Engine.NewPrefab("Player");
        // GetComponent right after AddComponent reaches the same collider to set its radius: 0.1
        // for the body here and 0.08 for the head below.
        player.AddComponent<CircleCollider2D>().isTrigger = true;
        player.GetComponent<CircleCollider2D>().radius = 0.1f;
        player.AddComponent<Seeker>();
        player.AddComponent<Players>();
        var head = new GameObject("Collider");
        head.transform.SetParent(player.transform, false);
        head.tag = "head";
        head.AddComponent<SphereCollider>().isTrigger = true;
        head.GetComponent<SphereCollider>().radius = 0.08f;
        head.AddComponent<MeshRenderer>();
        head.AddComponent<PlayerCollider>();
        return player;
    }

    /// <summary>
    /// The head model: "Cube (1)" ahead of it is where the human walks, turned by the mouse; the
    /// name label rides above it.
    /// </summary>
    static GameObject HeadPrefab()
    {
        GameObject head = Engine.NewPrefab("Cube");
        head.AddComponent<MeshRenderer>();
        head.AddComponent<MouseTest>();
        var target = new GameObject("Cube (1)");
        target.transform.SetParent(head.transform, false);
        // Two units along the head's local x, so it stays ahead as the head turns.
        target.transform.localPosition = new Vector3(2, 0, 0);
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.transform.SetParent(head.transform, false);
        var label = new GameObject("Text", typeof(RectTransform));
        label.transform.SetParent(canvas.transform, false);
        label.AddComponent<LookAtCamera>();
        // FollowTarget gets the label's Text, while LookAtCamera sits on the label itself.
        canvas.AddComponent<FollowTarget>().nameLabel = label.AddComponent<Text>();
        return head;
    }

    /// <summary>
    /// One piece of a trail: a small trigger box that kills whoever owns it when a head runs in.
    /// </summary>
    static GameObject TrailPiecePrefab()
    {
        GameObject piece = Engine.NewPrefab("Shadow");
        piece.tag = "trailCollider";
        // Placed on TrailLayer so that the pathfinding grid's collision mask sees the piece.
        piece.layer = TrailLayer;
        piece.AddComponent<TrailCollider>().Renderer = piece.AddComponent<MeshRenderer>();
        var box = piece.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The box is 0.2 by 0.2 in x and y, and its z depth of 1 gives it thickness across the 2D
        // plane.
        box.size = new Vector3(0.2f, 0.2f, 1);
        return piece;
    }
}
