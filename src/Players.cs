/*
 * Drives one player on a round ground. Each frame it clamps the position to GroundMesh.ins.Radius,
 * then moves a computer player toward _ia's current destination, or the human player toward a
 * child target. Leaving its own MeshZone, seen through the 2D trigger callbacks, starts a trail:
 * points go into trials on 0.07 s timers, pooled colliders are dropped every 0.35 units, and a
 * LineRenderer grows each frame. Re-entering the own zone builds the new shape, cuts each foreign
 * zone entered on the way and refreshes the score, unless a hit has set the burning flag. Hit, Die
 * and Respawn share the flags that stop and restart this loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Pathfinding;
public class Players : MonoBehaviour
{

    private MeshZone _zone;

    /// <summary>
    /// Set in Start from the parent's MeshZone; this is the area the player grows, scores from and
    /// respawns in.
    /// </summary>
    public MeshZone Zone { get => _zone; set => _zone = value; }

    /// <summary>
    /// 线框列表
    /// </summary>
    private List<Vector3> trials = new List<Vector3>();

    /// <summary>
    ///Player切割的点的列表 
    /// </summary>
    private List<Vector2> cuttingList = new List<Vector2>();

    /// <summary>
    /// Position at the end of the previous Update. Trail points and the zone exit point come from
    /// it, so they lag the player by one frame.
    /// </summary>
    private Vector3 last_Position = new Vector3(0, 0, 0);

    public Color Color { get; set; }

    private string player_Name;

    /// <summary>
    /// Compared with MeshZone.own_Id and TrailCollider.OwnerID to tell own zone and own trail from
    /// others'. Id 1 gets score broadcasts and the end-game zone copy, and keeps its zone on death.
    /// </summary>
    public int player_Id;

    public Players m_Player;

    public Vector3 direction = Vector3.up;

    public LineRenderer lineRenderer;

    public GameObject Crown;

    public bool isIA = false;

    /// <summary>
    /// Update does nothing while this is false; Die clears it for a non-computer player and Respawn
    /// sets it again.
    /// </summary>
    public bool start_Game = true;

    /// <summary>
    /// True while inside the own zone; Exit2DZone clears it to start a trail, and Enter2DZone and
    /// Respawn set it again.
    /// </summary>
    private bool onZone = true;

    private bool draw;

    /// <summary>
    /// The first game-started Update clears this and returns before moving; trigger entries are
    /// ignored until then.
    /// </summary>
    private bool firstZoneUpdate = true;

    private bool onOtherZone = false;

    /// <summary>
    /// 现在所处的区域
    /// </summary>
    private bool _curentZone = false;

    private Players _killer;

    /// <summary>
    /// Set in Hit just before Die; while true, Hit ignores further hits and Enter2DZone throws the
    /// trail away instead of building a shape.
    /// </summary>
    private bool _isBurning = false;

    public GameObject _ui_PlayerName;

    /// <summary>
    /// Interval and accumulator pairs. At 60 fps the 0.07 s interval is passed on every fifth frame
    /// (4 × 0.0167 = 0.067, 5 × 0.0167 = 0.083).
    /// </summary>
    private float frameTimeToPrintCuttingPoints = 0.07f;
    private float frameTimeCuttingPoints = 0;
    private float frameTimeToPrint = 0.07f;
    private float framTime = 0;

    private float frameTimeToline = 0.07f;
    private float framTimeline = 0;


    /// <summary>
    /// Where the next trail collider will be placed; it moves to the current position each time the
    /// player gets more than 0.35 units from it.
    /// </summary>
    private Vector3 _lastTrailPos;

    /// <summary>
    /// 拖尾碰撞检测体
    /// </summary>
    private List<GameObject> trailColliders = new List<GameObject>();

    private Vector3 starEnter = Vector3.zero;
    private Vector3 endEnter = Vector3.zero;

    /// <summary>
    /// 在拖尾的时候经过的区域
    /// </summary>
    private List<MeshZone> zoneList = new List<MeshZone>();

    /// <summary>
    /// Units per second for the human player; Update multiplies it by Δt capped at 0.1 s.
    /// </summary>
    private float _baseSpeed = 2;


    public PlayerData data;

    private Transform container;

    /// <summary>
    /// 拖尾预制体
    /// </summary>
    private GameObject shadow;

    /// <summary>
    /// 上一帧方向
    /// </summary>
    private Vector3 _lastDirect;

    /// <summary>
    /// 父级
    /// </summary>
    private Transform Parent;

    /// <summary>
    /// MeshZone相交的点
    /// </summary>
    Dictionary<MeshZone, List<Vector2>> zoneListIntersections = new Dictionary<MeshZone, List<Vector2>>();

    /// <summary>
    /// Sets the parent to data.container and loads the trail prefab that SetColliderTrial spawns.
    /// Start reads the zone from whatever parent exists when it runs.
    /// </summary>
    public void Initialize(PlayerData data)
    {
        this.data = data;
        container = data.container;
        isIA = data.isComputer;
        transform.SetParent(container);
        shadow = Resources.Load<GameObject>("Prefabs/Shadow");
    }


    /// <summary>
    /// 是否死亡
    /// </summary>
    private bool _killed = false;

    /// <summary>
    /// 是否自杀
    /// </summary>
    private bool _selfHit = false;

    /// <summary>
    /// 自杀的位置
    /// </summary>
    private int _selfHitIndex;

    /// <summary>
    /// Set by Die and cleared by Respawn.
    /// </summary>
    public bool _isDead = false;


    void Start()
    {
        m_Player = GetComponent<Players>();
        _ia = GetComponent<IA>();
        Parent = transform.parent.transform;
        lineRenderer = gameObject.AddComponent<LineRenderer>();


        lineRenderer.useWorldSpace = true;

        // The zone is the parent's component, so Zone.transform and Parent are the same transform.
        Zone = transform.parent.GetComponent<MeshZone>();

        ZoneManager.Instance.RegisterPlayer(this);

        // true is passed only for a non-computer player.
        ZoneManager.Instance.RegisterZone(Zone, !isIA);

        Zone.SetMaterial();
        // Must come after Zone is assigned, since it takes the line colour from Zone.Color.
        SetlineRenderer();

        if (!isIA)
        {
            // The human player moves toward this child in Update, so the Cube/Cube (1) path has to
            // exist; Find returning null would throw here.
            target = transform.Find("Cube").Find("Cube (1)").gameObject;
        }
    }

    /// <summary>
    /// 基础速度
    /// </summary>
    private float _baseRotationSpeed = 2;
    /// <summary>
    /// 基础速度
    /// </summary>
    private float _baseRotationSpeedIA = 2;

    /// <summary>
    /// AI 基础速度
    /// </summary>
    private float _baseSpeedIA = 2;

    /// <summary>
    /// Fetched in Start and used only when isIA is true.
    /// </summary>
    private IA _ia;

    private GameObject target;

    void Update()
    {
        // Nothing runs until this player is active and the map reports the game started.
        if (start_Game && Main.ins.m_Map.GameStarted)
        {

            // Any z above -0.327 (1.0 - 1.327) calls Die, alive or not; Die ignores repeat calls
            // until Respawn.
            if (transform.position.z > 1.0f - 1.327f)
            {
                Die(true);
            }
            // A dead player stops here each frame: no clamping, movement or trail recording until
            // Respawn clears _isDead.
            if (_isDead)
            {
                if (transform.position.z > 1.0f)
                {
                    Die(true);
                }
                return;
            }

            // Keeps the player within the ground radius of the world origin, with z included; for
            // example, radius 10 and (12, 0, 0) become (10, 0, 0).
            Vector3 center = Vector3.zero;
            Vector3 offset = transform.position - center;
            offset = Vector3.ClampMagnitude(offset, GroundMesh.ins.Radius);
            transform.position = center + offset;

            // With StartCutNew set, cutting points are sampled every 0.07 s even inside the own
            // zone, and z is dropped by the Vector2 conversion.
            if (Main.ins.m_Map.StartCutNew)
            {
                frameTimeCuttingPoints += Time.deltaTime;
                if (frameTimeCuttingPoints > frameTimeToPrintCuttingPoints)
                {
                    cuttingList.Add(transform.position);
                    frameTimeCuttingPoints = 0;
                }
            }
            // The first active frame only clamps and samples, and movement starts on the next one.
            if (firstZoneUpdate)
            {
                firstZoneUpdate = false;
                return;
            }
            if (isIA)
            {
                // Atan2 gives the target direction's angle from +x. Subtracting 90 turns
                // transform.up toward it; a target straight to the right gives 0 - 90 = -90, which
                // turns up onto +x.
                var vect = _ia.GetCurrentDestination() - transform.position;
                var angle = Mathf.Atan2(vect.y, vect.x) * Mathf.Rad2Deg;
                angle -= 90;
                Quaternion to = Quaternion.AngleAxis(angle, Vector3.forward);

                // Δt is capped at 0.1 s, so with rate 2 one frame covers at most 20% of the
                // remaining turn.
                transform.rotation = Quaternion.Lerp(transform.rotation, to, Mathf.Min(Time.deltaTime, 0.1f) * _baseRotationSpeedIA);
                // A computer player always moves forward along its facing at 2 units per second;
                // only the rotation steers it.
                transform.position += transform.up * _baseSpeedIA * Mathf.Min(Time.deltaTime, 0.1f);
            }
            else
            {
                // MoveTowards stops at the target rather than overshooting it.
                transform.position = Vector3.MoveTowards(transform.position, target.transform.position, _baseSpeed * Mathf.Min(Time.deltaTime, 0.1f));
            }




            // Trail recording happens only outside the own zone.
            if (!onZone)
            {
                framTime += Time.deltaTime;
                // A point is added only if the player moved since the previous frame.
                if (framTime > frameTimeToPrint && last_Position != transform.position)
                {

                    trials.Add(last_Position);
                    framTime = 0.0f;
                }

                //能否产生碰撞检测体
                if (Vector3.Distance(_lastTrailPos, transform.position) > 0.35f)
                {
                    // The collider goes at the previous marker. At speed 2 and 60 fps the player
                    // covers 0.033 units per frame, so this runs about every 11 frames.
                    SetColliderTrial();
                    _lastTrailPos = transform.position;
                }

                //线框跨帧修改
                framTimeline += Time.deltaTime;
                // A second timer appends to the same trials list, so points can come from both the
                // 0.07 s timer above and this one, but not both in the same frame.
                if (framTimeline > frameTimeToline && last_Position != transform.position && framTime > 0)
                {

                    trials.Add(last_Position);
                    framTimeline = 0.0f;
                }

                // Runs every frame outside the zone, adding one line point each time.
                DrawLinRendererLines();

            }

            // Stored after movement, so the next frame's trail point and exit point refer to where
            // the player ended this frame.
            last_Position = transform.position;
            //反向自杀判定
            if (_selfHit)
            {
                // _selfHit is set in Hit when anti-suicide is on and the trail is this player's
                // own, so that death lands here, in a later Update.
                Die(true);
            }
        }
    }

    private void FixedUpdate()
    {


    }


    /// <summary>
    /// 进入2D区域碰撞
    /// </summary>
    /// <param name="others"></param>
    private void OnTriggerEnter2D(Collider2D others)
    {
        if (firstZoneUpdate)
        {
            return;
        }
        // Touching the own zone (own_Id equal to player_Id) ends the trail; any other zone is
        // recorded for cutting.
        if (others.tag == "zone")
        {
            var zone = others.GetComponent<MeshZone>();
            if (zone.own_Id == player_Id)
            {
                Enter2DZone();
            }
            else
            {
                Enter2DZone(zone);
            }
        }
        // Contact with this player's own trail collider here only logs an error and changes no
        // state.
        if (others.tag == "trailCollider")
        {
            var trail = others.GetComponent<TrailCollider>();

            if (trail.OwnerID == player_Id)
            {
                Debug.LogError("死亡");
            }
        }
    }

    private void OnTriggerExit2D(Collider2D others)
    {
        if (others.tag == "zone")
        {
            var zone = others.GetComponent<MeshZone>();
            // Leaving the own zone starts a trail through Exit2DZone.
            if (zone.own_Id == player_Id)
            {
                Exit2DZone();
            }
            else
            {
                Exit2DZone(zone);
            }
        }
        if (others.tag == "trailCollider")
        {
            var trail = others.GetComponent<TrailCollider>();

            if (trail.OwnerID == player_Id)
            {
                Debug.LogError("死亡");
            }
        }
    }


    /// <summary>
    /// 进入所属2D区域碰撞
    /// </summary>
    public void Enter2DZone()
    {
        // Acts only on the first entry after leaving; entries while already on the zone do
        // nothing.
        if (!onZone)
        {
            // A burning player's trail is discarded without changing the zone.
            if (_isBurning)
            {
                _isBurning = false;
                //线框重置
                trials.Clear();

                cuttingList.Clear();

                //拖尾碰撞检测体销毁
                ClearTrailCollider();

                ClearTrails();
            }
            else
            {
                //玩家回到自身区域

                DrawShape();
            }

            // Clears the exit point that Exit2DZone stored in the zone.
            Zone.ReinitPlayerExitPosition();

            onZone = true;
            if (isIA)
            {
                // A computer player picks new destinations each time it gets home.
                _ia.ChooseDestinations();
            }

            framTime = 0;
        }


    }

    /// <summary>
    /// 根据2D线框生成图元
    /// </summary>
    private void DrawShape()
    {
        // The trail points are added to the zone mesh before SetPercent measures the area, so the
        // score includes the new shape.
        Zone.BornMeshVertexPoint(trials);
        draw = false;
        SetPercent();

        // Each foreign zone entered during the trail is cut with cuttingList; Unity-null or
        // IsDestroyed entries are skipped.
        for (int i = 0; i < zoneList.Count; i++)
        {
            if (zoneList[i] == null)
            {

                continue;
            }

            if (zoneList[i].IsDestroyed)
            {
           
                continue;
            }

            zoneList[i].CutZone(Zone, cuttingList);
        }

        // CheckEncompass runs only when StartCutNew is off.
        if (!Main.ins.m_Map.StartCutNew)
        {
            //判断是否被 覆盖的区域
            ZoneManager.Instance.CheckEncompass(Zone);
        }

        // All trail state is reset so the next excursion starts empty.
        zoneList = new List<MeshZone>();
        zoneListIntersections = new Dictionary<MeshZone, List<Vector2>>();
        trials.Clear();
        cuttingList.Clear();
        ClearTrailCollider();
        ClearTrails();
    }



    /// <summary>
    /// 进入其他2D区域
    /// </summary>
    /// <param name="zone"></param>
    public void Enter2DZone(MeshZone zone)
    {

        // A zone is listed once however often the trail re-enters it, but EnterZone is still
        // called on every entry.
        if (!zoneList.Contains(zone))
        {
            zoneList.Add(zone);
        }


        onOtherZone = true;
        zone.EnterZone(this);
    }


    /// <summary>
    /// 离开所属区域
    /// </summary>
    private void Exit2DZone()
    {
        // The guard keeps repeated exit events from adding the start point again.
        if (onZone)
        {
            onZone = false;
            draw = true;
            _lastTrailPos = last_Position;
            // The trail starts at last_Position, the previous frame's position, which is also
            // stored as the zone's exit point.
            trials.Add(last_Position);

            Zone.SetPlayerExitPosition(last_Position);
            _isBurning = false;
        }
    }


    /// <summary>
    /// 离开其他区域
    /// </summary>
    /// <param name="zone"></param>
    private void Exit2DZone(MeshZone zone)
    {
        if (zone == _curentZone)
        {
            onOtherZone = false;
        }

        zone.ExitZone(this);
    }


    /// <summary>
    /// 强制离开2D区域
    /// </summary>
    /// <param name="zone"></param>
    public void ForceZoneExit(MeshZone zone)
    {
        // Only informs the zone; unlike Exit2DZone it leaves onOtherZone unchanged.
        zone.ExitZone(this);
    }

    void SetlineRenderer()
    {
        lineRenderer.startWidth = 0.2f;
        lineRenderer.endWidth = 0.2f;

        // The line starts empty; DrawLinRendererLines adds its points.
        lineRenderer.positionCount = 0;
        var material = Resources.Load<Material>("line");
        lineRenderer.material = material;
        lineRenderer.material.color = Zone.Color;
        lineRenderer.sortingOrder = 10;
        lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        // 4000 is Unity's Overlay queue, drawn after opaque and transparent geometry.
        lineRenderer.material.renderQueue = 4000;
    }

    /// <summary>
    /// 绘制轨迹追踪线
    /// </summary>
    void DrawLinRendererLines()
    {
        Vector3[] arr = new Vector3[lineRenderer.positionCount + 1];
        // On the first call after leaving, the line first gets the zone vertex nearest
        // _lastTrailPos, so it starts at the zone edge.
        if (lineRenderer.positionCount == 0)
        {
            //玩家刚开始移动时需要先绘制从轨迹线起点到圆内的最近点
            arr = new Vector3[lineRenderer.positionCount + 1];

            lineRenderer.GetPositions(arr);

            List<Vector2> vector2List = new List<Vector2>(Zone.mesh_Vertices.Count);
            for (int i = 0; i < Zone.mesh_Vertices.Count; i++)
            {
                // Local vertices are offset by the zone's position to compare them in world XY
                // with _lastTrailPos.
                vector2List.Add(new Vector2(Zone.mesh_Vertices[i].x + Parent.transform.position.x, Zone.mesh_Vertices[i].y + Parent.transform.position.y));
            }
            int index = GetNearestIndex(vector2List, _lastTrailPos);
            // z is raised 0.2 above the player's.
            arr[arr.Length - 1] = new Vector3(Zone.mesh_Vertices[index].x + Zone.transform.position.x, Zone.mesh_Vertices[index].y + Zone.transform.position.y, transform.position.z + 0.20f);
            lineRenderer.positionCount = arr.Length;
            lineRenderer.SetPositions(arr);
        }
        // Every call appends the current position; the first call after leaving ends with two
        // points, the zone vertex and then the player.
        arr = new Vector3[lineRenderer.positionCount + 1];

        lineRenderer.GetPositions(arr);
        arr[arr.Length - 1] = new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.20f);
        lineRenderer.positionCount = arr.Length;
        lineRenderer.SetPositions(arr);
    }



    void SetColliderTrial()
    {
        // Takes a pooled object under the key collider; ClearTrailCollider returns it under the
        // same key.
        var trail = Map.CreateObject("collider", shadow);
        trail.SetActive(true);
        trail.transform.parent = transform.parent;
        var trailCollider = trail.GetComponent<TrailCollider>();
        trailCollider.OwnerID = player_Id;
        trail.transform.position = _lastTrailPos;
        // The collider is turned 90 degrees about z from the player's heading.
        trail.transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + 90));
        trailColliders.Add(trail);
  
        
        // Rescans the A* graph inside the collider's bounds, so pathfinding sees the new trail
        // piece.
        AstarPath.active.UpdateGraphs(trail.GetComponent<Collider>().bounds);
    }

    private Vector2[] GetVectorsArr(List<Vector3> points)
    {
        // The implicit Vector3-to-Vector2 conversion drops z.
        Vector2[] allVector2 = new Vector2[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            allVector2[i] = points[i];
        }
        return allVector2;
    }

    private List<Vector3> WorldToLocalPos(List<Vector3> points)
    {
        Transform parent = transform.parent.transform;
        List<Vector3> list = new List<Vector3>(points.Count);

        for (int i = 0; i < points.Count; i++)
        {
            list.Add(parent.InverseTransformPoint(points[i]));
        }
        return list;
    }

    private Vector3 WorldToLocalPos(Vector3 world)
    {
        // Subtracting forward × -0.5 adds 0.5 to z before converting; a world z of -0.4 becomes
        // 0.1.
        world -= Vector3.forward * (-0.50f);
        return transform.parent.InverseTransformPoint(world);
    }

    private List<Vector2> GetVector2Arr(List<Vector3> vector3s)
    {
        List<Vector2> vector2List = new List<Vector2>(vector3s.Count);
        for (int i = 0; i < vector3s.Count; i++)
        {
            vector2List.Add(new Vector2(vector3s[i].x, vector3s[i].y));
        }

        return vector2List;
    }


    private int GetNearestIndex(List<Vector2> points, Vector2 position)
    {
        // Linear scan that returns 0 for an empty list; because the compare is strict, ties keep
        // the first index.
        float distance = Mathf.Infinity;
        int targetIndex = 0;
        for (int i = 0; i < points.Count; i++)
        {
            float temp = Vector2.Distance(points[i], position);
            if (temp < distance)
            {
                targetIndex = i;
                distance = temp;
            }
        }

        return targetIndex;
    }




    /// <summary>
    /// 清除拖尾碰撞检测体
    /// </summary>
    void ClearTrailCollider()
    {
        // Returns objects to the pool but leaves the list as it is; in the shown code ClearTrails,
        // which replaces the list, always follows.
        foreach (var t in trailColliders)
        {           
            Map.RecycleObject("collider", t);
        }

    }

    void ClearTrails()
    {
        trailColliders = new List<GameObject>();

        // The line may not exist yet if this runs before Start adds it.
        if (lineRenderer == null)
        {
            return;
        }
        lineRenderer.SetPositions(new Vector3[0]);
        lineRenderer.positionCount = 0;
    }

    /// <summary>
    /// 被碰撞
    /// </summary>
    public void Hit(TrailCollider trail, Players killer)
    {
        if (!_isBurning)
        {
            // The struck collider's index in this player's own list, or -1 when it is not in that
            // list.
            int index = trailColliders.IndexOf(trail.gameObject);
            //将死亡逻辑延后处理，用于实现反向自杀的线框计算
            if (Main.ins.m_Map.EnableAntiSuicide && killer.player_Id == player_Id)
            {
                // Death is left to Update, which sees _selfHit on its next run.
                _selfHit = true;
                _selfHitIndex = index;
            }
            else
            {
                _killer = killer;
                _isBurning = true;
                // All colliders are disabled before Die recycles them.
                foreach (var t in trailColliders)
                {
                    t.SetActive(false);
                }

                Players players = ZoneManager.Instance.GetPlayerByID(trail.OwnerID);

                // Only kills by player 1 update its kill count and UI; the message uses the colour
                // of the trail owner's zone.
                if (killer.player_Id == 1)
                {

                    killer._killNum += 1;
                    EventCenter.Broadcast(MyEventType.UIGameShowKill, "Kill", players.Zone.Color);
                    EventCenter.Broadcast(MyEventType.UIGameUpdateScore, killer._zonePercent, killer._killNum);
                }

                Die(true);
            }
        }
    }

    /// <summary>
    /// 反向自杀时重新计算线框轨迹
    /// </summary>
    /// <param name="hitIndex"></param>
    private void AntiSuicideTrailRecalculation(int hitIndex)
    {
        // Positions of own colliders before hitIndex become the new trail. With 10 colliders and
        // hitIndex 6, colliders 0 to 5 are kept and 6 to 9 are disabled and dropped from the list
        // without being recycled.
        List<Vector3> newTrails = new List<Vector3>();
        for (int i = 0; i < hitIndex; i++)
        {
            if (trailColliders[i].GetComponent<TrailCollider>().OwnerID == player_Id)
            {
                newTrails.Add(trailColliders[i].transform.position);
            }
        }
        List<GameObject> newRemoveList = new List<GameObject>();
        for (int i = hitIndex; i < trailColliders.Count; i++)
        {
            trailColliders[i].SetActive(false);
            newRemoveList.Add(trailColliders[i]);
        }
        foreach (var removed in newRemoveList)
        {
            trailColliders.Remove(removed);
        }

        trials.Clear();
        cuttingList.Clear();
        foreach (var t in newTrails)
        {
            trials.Add(t);
        }

        // The drawn line is replaced by those collider positions.
        lineRenderer.positionCount = newTrails.Count;
        lineRenderer.SetPositions(newTrails.ToArray());
        _selfHit = false;
    }
    /// <summary>
    /// 最终得分
    /// </summary>
    public float _zonePercent = 0;

    /// <summary>
    /// 击杀数
    /// </summary>
    public int _killNum = 0;

    private bool _firstPercent = false;

    public void SetPercent()
    {
        // The old value is kept to report the gain; going from 12.5 to 15.0 shows "2.50%".
        float cPercent = _zonePercent;
        // GroundMesh.ins.GetPercent turns the zone's mesh area into the stored score.
        _zonePercent = GroundMesh.ins.GetPercent(Zone.GetMeshArea());
        float temp = _zonePercent - cPercent;
        if (_firstPercent)
        {
            _firstPercent = false;

        }
        else
        {
            if (player_Id == 1)
            {
                //发送通知
                EventCenter.Broadcast(MyEventType.UIGameUpdateScore, _zonePercent, _killNum);

                EventCenter.Broadcast(MyEventType.UIGameShowText, temp.ToString("F2") + "%", Zone.ScoreColor);
            }
            // The list-score event goes out for every player, not only player 1.
            EventCenter.Broadcast(MyEventType.UIGameUpdateListScore);
        }
    }
    void CopyZone()
    {
        // Builds an EndGameZone object from the zone's mesh, material, shadow material and
        // colours, then makes it UIManger.instance.EndZone and destroys the previous one.
        GameObject zoneCopy = new GameObject("Zone " + player_Id + " Copy");
        zoneCopy.AddComponent<EndGameZone>();
        zoneCopy.AddComponent<MeshFilter>();
        zoneCopy.AddComponent<MeshRenderer>();

        zoneCopy.GetComponent<MeshFilter>().mesh = Zone.GetComponent<MeshFilter>().mesh;
        zoneCopy.GetComponent<MeshRenderer>().material = Zone.GetComponent<MeshRenderer>().material;
        zoneCopy.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;


        GameObject shadowCopy = new GameObject("Zone " + player_Id + " Shadow Copy");
        shadowCopy.AddComponent<MeshFilter>();
        shadowCopy.AddComponent<MeshRenderer>();

        shadowCopy.GetComponent<MeshFilter>().mesh = Zone.GetComponent<MeshFilter>().mesh;
        shadowCopy.GetComponent<MeshRenderer>().material = Zone.ShadowMesh.GetComponent<MeshRenderer>().material;
        shadowCopy.transform.SetParent(zoneCopy.transform);
        // The shadow child sits one unit along z from the copy.
        shadowCopy.transform.localPosition = new Vector3(0, 0, 1);
        zoneCopy.GetComponent<EndGameZone>().ShadowMesh = shadowCopy.GetComponent<MeshFilter>();
        zoneCopy.GetComponent<EndGameZone>().Color = Zone.Color;
        zoneCopy.GetComponent<EndGameZone>().ShadowColor = Zone.ShadowColor;
        zoneCopy.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        zoneCopy.AddComponent<BoxCollider>();

        var endZone = UIManger.instance.EndZone;
        UIManger.instance.EndZone = zoneCopy;

        // The old end zone is destroyed only after the new one is assigned.
        if (endZone != null)
        {
            Destroy(endZone);
        }

        UIManger.instance.SetEndZone();
    }

    public void Die(bool destroy = true)
    {
        // Runs once until Respawn clears _killed.
        if (!_killed)
        {
            _killed = true;
            // Only player 1 with destroy true gets the end-game copy, and it is taken before any
            // state is cleared.
            if (player_Id == 1 && destroy)
            {
                CopyZone();
            }

            _isDead = true;
            _isBurning = false;
            trials.Clear();
            cuttingList.Clear();

            ClearTrailCollider();
            ClearTrails();

            // Player 1's zone stays; any other player's zone dies too.
            if (player_Id != 1)
            {
                Zone.Die();
            }

            // For a non-computer player, Update stops and the UI is told once; start_Game guards
            // against repeats.
            if (!isIA && start_Game)
            {
                start_Game = false;
                UIManger.instance.IsVideoLoad(this);
            }

            if (isIA)
            {
                // A computer player is removed by destroying the parent, which holds its zone and
                // this object.
                Destroy(Parent.gameObject);
            }
        }
    }

    public void SetColor(Color color)
    {
        Color = color;
        // The trail line uses the given colour at half alpha, while Color keeps the colour as
        // given.
        lineRenderer.startColor = new Color(color.r, color.g, color.b, 0.5f);
        lineRenderer.endColor = new Color(color.r, color.g, color.b, 0.5f);
    }

    /// <summary>
    /// 复活
    /// </summary>
    public void Respawn()
    {
        _isDead = false;
        onZone = true;
        _killed = false;
        // Respawn position: up to 200 tries, each taking the bounding-box centre of 4 random zone
        // vertices and keeping it if the zone reports it inside.
        List<Vector2> vector2PointList = Zone.GetVertexToList(Zone.mesh_Vertices);

        bool isFound = false;
        // With no vertices the position stays unchanged.
        if (vector2PointList.Count > 0)
        {
            Vector2 center=Vector2.zero;

            // maxSize-- > 0 allows at most 200 iterations; if none succeeds, the last centre is
            // used anyway.
            int maxSize = 200;
            for (; !isFound && maxSize-->0;)
            {
                List<Vector2> vector2List = new List<Vector2>();
                for (int i = 0; i < 4; i++)
                {
                    vector2List.Add(vector2PointList[UnityEngine.Random.Range(0, vector2PointList.Count)]);
                }

                center = FindCenter(vector2List);

                // The inside test uses z -0.4, while the final position keeps the zone's z.
                var temp = new Vector3(center.x + Zone.transform.position.x, center.y + Zone.transform.position.y, -0.4f);
                if (Zone.IsPointInside(temp))
                {
                    isFound = true;
                }
            }




            transform.position = new Vector3(center.x, center.y, 0) + Zone.transform.position;

        }

        _isDead = false;
        _selfHit = false;
        start_Game = true;
    }


    private Vector2 FindCenter(List<Vector2> targets)
    {
        // Returns the bounding-box centre, min + half the span: (0,0), (4,2), (1,5) give min
        // (0,0), max (4,5) and centre (2, 2.5). targets needs at least one point.
        var orientation = targets[0];
        var size = targets[0];
        for (var i = 1; i < targets.Count; ++i)
        {
            var target = targets[i];
            if (target.x < orientation.x)
                orientation.x = target.x;
            if (target.x > size.x)
                size.x = target.x;

            if (target.y < orientation.y)
                orientation.y = target.y;
            if (target.y > size.y)
                size.y = target.y;
        }
        return orientation + 0.5f * (size - orientation);
    }

    private void OnDestroy()
    {
        // The null check covers ZoneManager being gone when this object is destroyed.
        if (ZoneManager.Instance != null)
            ZoneManager.Instance.DeregisterPlayer(this);
    }

    public bool IsKing;

    public string SkinId;

    public GameObject Skin;

}
