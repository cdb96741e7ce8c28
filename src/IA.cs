/*
 * Steers a bot player on a 2D plane. Update keeps a queue of goal points in _waypoints, refilled
 * from the bot's zone vertices plus random offsets, and walks either straight at the head point or
 * along the A* path that Seeker returns for it. Rays cast along the bot's local up axis and its
 * two up diagonals switch the bot to chasing trails owned by id 1, which Map gives the human
 * player. The current target is exposed through GetCurrentDestination. Start must run first,
 * because Update reads _player, _zone and Seeker.
 */
using Pathfinding;
using UnityEngine;
using System.Collections.Generic;

public class IA : MonoBehaviour {

    public GameObject Dot;           //枚舉的gameobj
    private Players _player;         //父脚本
    private MeshZone _zone;          //動態區域
    /// <summary>
    /// Time.time after which Update calls ChooseAvoidingPath again; each call pushes it 0.25 s
    /// ahead.
    /// </summary>
    private float _stopDetectionUntil;
    /// <summary>
    /// Set when a ray finds an id 1 trail, and while set the diagonal rays are skipped. Cleared
    /// once the bot reaches _waypoints[0].
    /// </summary>
    private bool _hunting;
    private Vector3 _pointToReach = Vector3.zero;      
    /// <summary>
    /// Goal points in world space. Only index 0 is steered to, and it is removed once the bot is
    /// within 3 units of it.
    /// </summary>
    private List<Vector3> _waypoints = new List<Vector3>(); //搜尋列表
    /// <summary>
    /// Corner points of the current A* path toward _waypoints[0]. It is emptied whenever the goal
    /// changes, so that a new path gets requested.
    /// </summary>
    private List<Vector3> _waypointsPath = new List<Vector3>(); //搜尋路径获取列表
    private List<GameObject> dots = new List<GameObject>();   //加入枚舉
    public Seeker Seeker;
    /// <summary>
    /// Minimum and maximum offset, in units, for each random step along one axis.
    /// </summary>
    private Vector2 _wanderDistance = new Vector2(1, 3);
    /// <summary>
    /// True from a path request until a result is stored. While it is true, Update starts no new
    /// request.
    /// </summary>
    private bool _computingPath;

    //遊走路线控制
    //检测玩家（前方 两个斜方）
    List<Vector3> ChooseAvoidingPath()
    {
        //需要转向的列表
        List<Vector3> _avoidList = new List<Vector3>();
        //重置，随机选择避开的方向
        Vector2 randomDir = Vector2.zero;
        //三个方向射线
        RaycastHit[] middle_right = Physics.RaycastAll(transform.position, gameObject.transform.TransformDirection(Vector3.right + Vector3.up), 2);
        // Both rays are 2 units long and point along the local up-right and up-left diagonals.
        RaycastHit[] middle_left = Physics.RaycastAll(transform.position, gameObject.transform.TransformDirection(-Vector3.right + Vector3.up), 2);

        //玩家不存在在左右射线的情况下直接前进
        bool hasDir = false;
        // When both diagonals hit anything, the trail checks are skipped and the step goes along
        // local -up.
        if (middle_right.Length > 0 && middle_left.Length > 0)
        {
            //直接前进
            randomDir = gameObject.transform.TransformDirection(-Vector3.up * Random.Range(_wanderDistance.x, _wanderDistance.y));
        }
        else
        {
            //判断中线
            foreach (RaycastHit hit in middle_right)
            {
                //如果线碰到的碰撞体是路线
                if (hit.collider.tag == "TrailCollider" && hit.collider.GetComponent<TrailCollider>().OwnerID == _player.player_Id)
                {
                    // The bot's own trail on the up-right diagonal turns the step to local -right,
                    // away from it.
                    randomDir = gameObject.transform.TransformDirection(-Vector3.right * Random.Range(_wanderDistance.x, _wanderDistance.y));
                    hasDir = true;
                }
                // Because of this break, only the first entry of the right-hand hit array is ever
                // examined.
                break;
            }

            //判定左
            if (!hasDir)
            {
                // Unlike the right side, every hit is checked here, and any own trail turns the
                // step to local +right.
                foreach (RaycastHit hit in middle_left)
                {
                    //如果线碰到的碰撞体是路线
                    if (hit.collider.tag == "TrailCollider" && hit.collider.GetComponent<TrailCollider>().OwnerID == _player.player_Id)
                    {
                        randomDir = gameObject.transform.TransformDirection(Vector3.right * Random.Range(_wanderDistance.x, _wanderDistance.y));
                        hasDir = true;
                    }
                }
            }
            if (!hasDir)
            {
                randomDir = gameObject.transform.TransformDirection(-Vector3.up * Random.Range(_wanderDistance.x, _wanderDistance.y));
            }
        }
        _stopDetectionUntil = Time.time + 0.25f;
        // Adding the position turns the step into a world point. For example, an unrotated bot at
        // (4, 5) stepping 2 along -up gets (4, 3); z is dropped when stored as Vector2.
        randomDir += new Vector2(transform.position.x, transform.position.y);

        //将路转向赋予容器当中
        _avoidList.Add(randomDir);

        //直接跳转随机点
        Vector2 v = ChooseRandomZoneDest();
        // This second entry is a zone vertex still in zone-local coordinates, unlike the first.
        _avoidList.Add(v);

        //每次清理
        _waypointsPath.Clear();
        // This has cleared _waypointsPath. Update calls this method again only once
        // _stopDetectionUntil has passed, so the path is followed in between.
        return _avoidList;
    }


    /// <summary>
    /// Refills the queue with four points in this order: a zone vertex, a point offset from it, a
    /// point offset from that one, and a second zone vertex. Each offset is 1 to 3 units per axis,
    /// in a random direction.
    /// </summary>
    public void ChooseDestinations()
    {

        //万一突然雷达和寻路都没了，先清除列表
        _waypoints.Clear();

        //区域内的直接返回大小（形成区域缓存）
        Vector2 zone_pos = ChooseRandomZoneDest();

        //排除最后路径的选点
        Vector2 last_one_point = ChooseRandomZoneDest();

        //随机向上的置位
        Vector2 wanderPoint = ChooseRandomWorldDest(zone_pos);
        // Chained from wanderPoint, so this point can lie up to 6 units per axis from the first.
        // For example, from (1, 2), offsets (+2, -1.5) and then (+1, +3) give (3, 0.5) and then
        // (4, 3.5).
        Vector2 wanderUpPoint = ChooseRandomWorldDest(wanderPoint);

        //========寻路前一定清除=========
        _waypoints.Add(zone_pos);       //区域点

        _waypoints.Add(wanderPoint);  //上阶梯点
        _waypoints.Add(wanderUpPoint);  //上阶梯点

        // Drawn before the wander points but queued last, so it is the final goal of this round.
        _waypoints.Add(last_one_point);    //最后的位移点
        //雷达一定要先清除,清除下一次的雷达探测避免死循环
        _waypointsPath.Clear();

        //转换为世界坐标
        for (int i = 0; i < _waypoints.Count; i++)
        {
            // All four picks are local to the zone, so adding the zone's position turns them into
            // world points.
            _waypoints[i] = _waypoints[i] + _zone.transform.position;
        }
    }



    //世界触发选点
    Vector2 ChooseRandomWorldDest(Vector2 origPoint, int forceXdir = 0, int forceYdir = 0)
    {
        //计算器随机生成方向
        var dirX = Random.Range(0, 2) == 1 ? 1 : -1;
        // Random.Range(0, 2) with ints yields 0 or 1, so each sign is a coin flip.
        var dirY = Random.Range(0, 2) == 1 ? -1 : 1;
        // A nonzero force argument replaces the flip and is used as the multiplier itself, so 1 or
        // -1 keeps the offset within the usual range.
        if (forceXdir != 0) dirX = forceXdir;
        if (forceYdir != 0) dirY = forceYdir;
        float newX = origPoint.x + (Random.Range(_wanderDistance.x, _wanderDistance.y) * dirX);
        return new Vector3(newX, origPoint.y + Random.Range(_wanderDistance.x, _wanderDistance.y) * dirY);
    }

    //区域触发选点
    Vector2 ChooseRandomZoneDest()
    {
        List<Vector2> zonePoints = _zone.GetVertexToList(_zone.mesh_Vertices);
        // With no zone vertices yet, falls back to a point up to 3 units from the bot on each
        // axis, local to the zone like the vertices.
        if (zonePoints.Count <= 0)
        { //防御机制，更新区域以后更新增大到

            int x_dir = Random.Range(0, 2) == 1 ? -1 : 1;
            int y_dir = Random.Range(0, 2) == 1 ? -1 : 1;

            return new Vector2(transform.localPosition.x + Random.Range(0, 3f) * x_dir,
                                transform.localPosition.y + Random.Range(0, 3f) * y_dir);
        }

        // The int overload excludes the upper bound, so the index is always valid; for example, 5
        // vertices give 0 to 4.
        return zonePoints[Random.Range(0, zonePoints.Count)];
    }



    //=== Debug Part 测试枚舉方位的Part
    public void CreateDots(Color color, int nameIndex, Vector2 position)
    {
        // Debug marker: it stays listed in dots, colored and numbered by the caller.
        GameObject D = Instantiate(Dot);
        D.transform.position = position;
        D.name = "Dot_" + nameIndex;
        D.GetComponent<SpriteRenderer>().color = color;
        dots.Add(D);
    }

    /// <summary>
    /// Asks Seeker for a path from the bot to destination. With forceBlock the call waits for the
    /// calculation and takes vectorPath at once; otherwise the result arrives later through
    /// OnPathComplete.
    /// </summary>
    private void FindPath(Vector3 destination, bool forceBlock = true)
    {
        _computingPath = true;

        Path path = Seeker.StartPath(transform.position, destination, OnPathComplete);

        if (forceBlock)
        {
            path.BlockUntilCalculated();
            _waypointsPath = path.vectorPath;
            // The blocking branch clears the flag whether or not the path reports an error.
            _computingPath = false;
        }
    }

    public Vector3 GetCurrentDestination()
    {
        return _pointToReach;
    }

    /// <summary>
    /// 请求路径完成回调
    /// </summary>
    /// <param name="p"></param>
    private void OnPathComplete(Path p)
    {
        // A path with an error leaves both the flag and the previous _waypointsPath unchanged.
        if (!p.error)
        {
            _computingPath = false;
            _waypointsPath = p.vectorPath;
        }
    }

    // Use this for initialization
    void Start()
    {
        //初始化控件
        _player = GetComponent<Players>();

        //获取Zone
        _zone = _player.Zone.GetComponent<MeshZone>();

        //获取完成条件
        Seeker = GetComponent<Seeker>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only bots run this logic; for a human player the component does nothing.
        if (_player.isIA)
        {
            #region 选点

            // An empty queue is refilled here, before anything below reads _waypoints[0].
            if (_waypoints.Count <= 0)
            {
                //有异常
                ChooseDestinations();
            }

            //右边和左边的人
            if (Time.time >= _stopDetectionUntil)
                ChooseAvoidingPath();

            #region 检测项

            //只检测正中间的目标
            RaycastHit[] middle_hit = Physics.RaycastAll(transform.position,
                                                                transform.TransformDirection(Vector3.up),
                                                                3);

            // The break means only the first trail hit is examined. To be chased, it must belong
            // to id 1 and not to this bot; the goal then becomes the trail's position, with a
            // blocking path to it.
            foreach (var hit in middle_hit)
            {
                //检测碰到的这个碰撞器的名称并且判断是否是自己的路径
                if (hit.collider.tag == "trailCollider")
                {

                    TrailCollider trail = hit.collider.GetComponent<TrailCollider>();
                    if (trail.OwnerID != _player.player_Id
                        && trail.OwnerID == 1)
                    {
                        _waypoints[0] = hit.collider.transform.position;
                        FindPath(_waypoints[0], true);
                        _hunting = true;
                    }
                    break;
                }
            }

            //没有发现目标，进行雷达检测
            if (!_hunting)
            {
                // Diagonal rays run only when not hunting. Each matching hit recomputes a blocking
                // path, so across both diagonals the last match decides the goal.
                RaycastHit[] right_hit = Physics.RaycastAll(transform.position,
                                                                    transform.TransformDirection(Vector3.right + Vector3.up),
                                                                    3);

                foreach (var hit in right_hit)
                {
                    if (hit.collider.tag == "trailCollider" && hit.collider.GetComponent<TrailCollider>().OwnerID == 1)
                    {
                        _waypoints[0] = hit.collider.transform.position;
                        FindPath(_waypoints[0], true);
                        _hunting = true;
                    }
                }

                RaycastHit[] left_hit = Physics.RaycastAll(transform.position,
                                                                    transform.TransformDirection(-Vector3.right + Vector3.up),
                                                                    3);

                foreach (var hit in left_hit)
                {
                    if (hit.collider.tag == "trailCollider" && hit.collider.GetComponent<TrailCollider>().OwnerID == 1)
                    {
                        _waypoints[0] = hit.collider.transform.position;
                        FindPath(_waypoints[0], true);
                        _hunting = true;
                    }
                }
            }

            #endregion

            //在转向脚本阶段
            //如果转向路径点集没有东西再取真正的路径
            if (_waypointsPath.Count <= 0)
            {
                //雷达出了寻路问题，直走（直走可能遇到障碍物闷头进去）
                if (!_computingPath)
                {
                    // With no path, a blocking request is made and the bot aims straight at the
                    // goal meanwhile.
                    FindPath(_waypoints[0], true);
                }
                _pointToReach = _waypoints[0];
            }
            else
            {
                //正常路径
                _pointToReach = _waypointsPath[0];

                //抵达这一个站点并且是线段交际的路途节点的时候移除
                if (Vector2.Distance(_waypointsPath[0], transform.position) <= 3)
                {
                    // Path corners within 3 units are dropped. Distance uses only x and y, since
                    // Vector2.Distance ignores z.
                    _waypointsPath.RemoveAt(0);
                }
                Debug.Log("目标坐标点" + _pointToReach);

            }
            //每次向下步进需要清空（发生机扰，避开不成功）
            if (Vector2.Distance(_waypoints[0], transform.position) <= 3)
            {
                // Reaching the goal removes it, discards the path to it and ends any hunt. After
                // the last of the four points is removed, the next frame refills the queue.
                _waypoints.Remove(_waypoints[0]);
                _waypointsPath.Clear();
                _hunting = false;
            }
            #endregion
        }
    }
}
