/*
 * Spawns and places the match's players. A static pool of GameObjects keyed by string backs
 * CreateObject, which CreateTracker uses to make each player's skin beside a new MeshZone
 * container. SpawnPlayer draws random points with RandomVector3 and filters them through
 * GetAvailablePosition. It then makes either the human, with id 1, or a bot with the next id and
 * an IA component. Enter starts the game once and creates the ground before the first spawn,
 * because RandomVector3 reads MainZone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Map : MonoBehaviour {

    /// <summary>
    /// Shared across Map instances. Each key maps to a list of inactive objects waiting to be
    /// reused.
    /// </summary>
    static Dictionary<string, List<GameObject>> ObjectPool = new Dictionary<string, List<GameObject>>();
    static Map instance = null;
    public GameObject _playPrefabs;          //角色预制体
    private Vector3 direction;               //移动方向
    private bool gameStarted;                //游戏开始
    private bool startCutNew;                //开始重新生成区域
    /// <summary>
    /// Bot ids are taken after incrementing, so the first bot gets 3; id 1 goes to the human.
    /// </summary>
    private int _IDCounter = 2;               //默认ID
    public int NbPlayers = 6;                //地图最大玩家数量
    private bool enableAntiSuicide;              //防止玩家出现撞墙自杀的问题
    public bool EnableSkins;                //玩家图片允许使用以后渲染动态区域头像纹理
    private GroundMesh MainZone;            //地图区域

    Map() { }

    #region Object Pool 物体池
    /// <summary>
    /// Push to pool回收物体池
    /// </summary>
    /// <param name="obj"></param>
    public static void PushToPool(string key, GameObject obj)
    {
        if (ObjectPool.ContainsKey(key))
        {
            // Objects under one key keep push order. Duplicates are not checked, so pushing the
            // same object twice lists it twice.
            ObjectPool[key].Add(obj);
        }
        else
        {
            ObjectPool.Add(key, new List<GameObject>() { obj });
        }
    }

    //pull from pool
    public static GameObject PullFromPool(string key)
    {
        List<GameObject> list;
        if (ObjectPool.TryGetValue(key, out list) && list.Count > 0)
        {
            // Takes the oldest entry, so objects are reused first in, first out. An unknown key or
            // an empty list yields null.
            GameObject obj = list[0];
            list.RemoveAt(0);
            return obj;
        }
        return null;
    }


    public static GameObject CreateObject(string key, GameObject prefab)
    {
        GameObject obj = PullFromPool(key);
        if (obj != null)
        {
            // Pooled objects are reactivated here, since RecycleObject deactivates them. A fresh
            // instance keeps the prefab's own active state.
            obj.SetActive(true);
            return obj;
        }
        obj = GameObject.Instantiate(prefab);
        return obj;
    }

    public static GameObject CreateObject(string key, GameObject prefab, Vector3 pos)
    {
        GameObject obj = CreateObject(key, prefab);
        // The caller's z is always replaced by -0.5, so a skin requested at z -0.4 ends up at
        // -0.5.
        pos.z = -0.5f;
        obj.transform.position = pos;
        return obj;
    }

    //rec
    public static void RecycleObject(string key, GameObject obj)
    {
        if (obj == null)
            return;
        obj.SetActive(false);
        PushToPool(key, obj);
    }

    #endregion



    //静态获取脚本
    public static Map Instance
    {
        get
        {
            if (instance == null)
            {
                // Resolved on first access and then cached. If Main.ins.m_Map is null at that
                // moment, the lookup repeats on the next access.
                instance = Main.ins.m_Map;
            }
            return instance;
        }
    }

    //游戏开始
    public bool GameStarted
    {
        get
        {
            return gameStarted;
        }

        set
        {
            gameStarted = value;
        }
    }


    //开始画新区域
    public bool StartCutNew
    {
        get
        {
            return startCutNew;
        }

        set
        {
            startCutNew = value;
        }
    }

    //防止自杀状态
    public bool EnableAntiSuicide
    {
        get
        {
            return enableAntiSuicide;
        }

        set
        {
            enableAntiSuicide = value;
        }
    }

    //==========================//


    //玩家加入
    public void Enter()
    {
        // Only the first call creates the ground and spawns the human; later calls return at once.
        if (gameStarted == true)
        {
            return;
        }
        gameStarted = true;
        CreatZone();
        Main.ins.m_Map.SpawnPlayer(false);
    }


    //生成玩家
    public void CreatePlayer(Vector3 born)
    {
        string name = PlayData.GetPlayerName();
        // A null or empty saved name falls back to a fixed guest name.
        if (name == null || name == string.Empty)

        {
            name = "Guest_5656";
        }
        //生成区域
        CreateTracker(_playPrefabs, new Vector3(born.x, born.y, -0.4f), name, false, 1);
    }

    //生成电脑玩家，节点纠正为-0.4
    void CreateComeputer(Vector3 born, int i)
    {
        string name = NamManager.Instance.GetRandomName();
        // The id comes from the caller: SpawnPlayer passes a new one, and PlayerReborn reuses an
        // old one.
        Players tracker = CreateTracker(_playPrefabs, born, name, true, i);

        //添加智能ai脚本
        tracker.gameObject.AddComponent<IA>();
    }

    public void PlayerReborn(int id)
    {
        Vector2 availablePos = GetAvailablePosition();
        // z -0.4 matches the depth used for the human's spawn.
        Vector3 spawnPos = new Vector3(availablePos.x, availablePos.y, -0.4f);
        // Reuses the given id. (0, 0) marks a failed search, as in SpawnPlayer, so no bot is made.
        if (availablePos == Vector2.zero)
            return;
        CreateComeputer(spawnPos, id);
    }

    //创建地图区域
    public void CreatZone()
    {
        GameObject zone = new GameObject("MainZone");
        zone.transform.position = Vector3.zero;
        //创建材质，赋值纹理
        Material sharedMaterial = new Material(Shader.Find("Mobile/Bumped Diffuse"));
        Texture originalTexture = Resources.Load<Texture>("Image/Bg");
        // The GroundMesh is added first and its mat is set after; RandomVector3 later reads this
        // component's Radius.
        MainZone = zone.AddComponent<GroundMesh>();
        sharedMaterial.SetTexture("_MainTex", originalTexture);
        MainZone.mat = sharedMaterial;
    }


    //数组转换列表
    List<Vector2> ArrToList(Vector2[] arr)
    {
        List<Vector2> list = new List<Vector2>();
        for (int i = 0; i < arr.Length; i++)
        {
            list.Add(new Vector2(arr[i].x, arr[i].y));
        }
        return list;
    }

    //玩家改名（push to pool ）
    public void ChangePlayerName(string oldName, string newName)
    {
    }

    //创建skins
    public Players CreateTracker(GameObject prefab, Vector3 bornGrid, string name, bool isComputer, int id)
    {
        // Each player gets its own container, parented under the map on layer 11, holding a
        // MeshZone that stores the player's id.
        GameObject zone = new GameObject(name);
        zone.layer = 11;
        zone.AddComponent<MeshZone>();
        zone.transform.position = bornGrid;
        zone.transform.SetParent(transform);
        var mat = Resources.Load<Material>("Skins/Cube");
        zone.GetComponent<MeshZone>().material = mat;
        zone.GetComponent<MeshZone>().own_Id = id;


        PlayerData data = new PlayerData();
        data.container = zone.transform;
        data.name = name;
        data.isComputer = isComputer;

        //create  skins
        GameObject skins = CreateObject(prefab.name, prefab, bornGrid);
        skins.name = name;

        if (isComputer == false)
        {
            // Only the human becomes the camera target and gets the Player tag. Both kinds get a
            // head model whose text shows the name.
            Main.ins.m_Player_Cam.m_Target = skins.transform;
            skins.tag = "Player";
            var playerHead = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/headModel/Cube"), skins.transform);
            playerHead.name = "Cube";
            playerHead.transform.Find("Canvas").transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = name;
        }
        else
        {//computer
            skins.tag = "computer";
            var playerHead = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/headModel/Cube"), skins.transform);
            playerHead.name = "Cube";
            playerHead.transform.Find("Canvas").transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = name;
        }

        Players play = skins.GetComponent<Players>();

        //初始ID值
        play.player_Id = id;
        play.Initialize(data);
        return play;
    }


    public Vector3 RandomVector3()
    {
        // Rejection sampling: points are drawn uniformly in a square of side 2 × radius and kept
        // only if within radius − 2 of the map's position. For example, radius 10 accepts points
        // up to 8 units away. The result has z 0.
        float radius = MainZone.Radius;
        Vector3 center = MainZone.transform.position;
        float rx = Random.Range(-radius, radius);
        float ry = Random.Range(-radius, radius);
        Vector2 point = new Vector2(rx, ry);

        float dis = Vector2.Distance(point, transform.position);
        while (dis > radius - 2)
        {
            rx = Random.Range(-radius, radius);
            ry = Random.Range(-radius, radius);
            point = new Vector2(rx, ry);
            dis = Vector2.Distance(point, transform.position);
        }
        return point;
    }

    //检测点是否存在
    public bool SpawnPlayer(bool isIA)
    {

        var rg = 3f;
        Vector2 pos = GetAvailablePosition();
        // Vector2.zero marks a failed search. The human retries at once with a new point, each
        // failure nesting another call, and returns the retry's result.
        if (pos == Vector2.zero)
        {
            if (!isIA)
                return SpawnPlayer(false);
            // A bot gives up on a failed point and reports false without spawning.
            return false;
        }


        Vector3 spawnPos = new Vector3(pos.x, pos.y, -0.4f);
        if (isIA)
        {
            // The counter on Main's Map is incremented before use, so consecutive bots never share
            // an id.
            Main.ins.m_Map._IDCounter++;
            CreateComeputer(spawnPos, Main.ins.m_Map._IDCounter);
        }
        else
        {
            CreatePlayer(spawnPos);
        }
        return true;
    }

    //等待下一个生成点
    IEnumerator WaiforSec()
    {
        // Waits 0.025 s before another human spawn attempt.
        yield return new WaitForSeconds(0.025f);
        SpawnPlayer(false);
    }

    //获取生成点
    Vector3 GetAvailablePosition()
    {
        //随机生成点
        Vector3 pos = RandomVector3();

        // A point is rejected, returning (0, 0), in three cases: it is within 2 units of the human
        // (id 1), its 2-unit circle overlaps a collider tagged computer or TrailCollider, or it
        // lies inside any listed zone.
        Players playerOrigin = ZoneManager.Instance.GetPlayerByID(1);
        if (playerOrigin != null && Vector2.Distance(playerOrigin.transform.position, pos) <= 2)
        {
            //当point距离玩家比较近的时候
            //如果在圆内部返回zero 否则返回对应
            return Vector2.zero;
        }
        Collider2D[] cols = Physics2D.OverlapCircleAll(pos, 2, 11);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].tag == "computer" || cols[i].tag == "TrailCollider")
            {
                return Vector2.zero;
            }
        }


        //如果在区域内不合格
        foreach (MeshZone t in ZoneManager.Instance._zones)
        {
            // Null entries in the zone list are skipped.
            if (t == null)
                continue;
            if (t.IsPointInside(pos))
            {
                return Vector2.zero;
            }
        }
        return pos;
    }


    public void SpawnBotIfNecessary()
    {
        // Bots are only topped up while StartCutNew is set, at most one per call. For example,
        // with NbPlayers 6 and 3 players counted, 6 − 3 − 1 = 2 is positive, so one
        // SpawnPlayer(true) runs. That spawn can still fail and add nobody.
        int lastSpawn = 0;
        if (Main.ins.m_Map.StartCutNew)
        {
            lastSpawn = Mathf.Max(0, Main.ins.m_Map.NbPlayers - ZoneManager.Instance.GetNbPlayers() - 1);
        }
        if (lastSpawn > 0)
        {
            Main.ins.m_Map.SpawnPlayer(true);
        }
    }
}
