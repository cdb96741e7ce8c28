/*
 * Holds three ObjectPool fields set outside this code, with one getter per pool; Awake stores the
 * instance statically for other code to reach.
 */
using UnityEngine;

public class PoolManger : MonoBehaviour
{
    #region 单例

    public static PoolManger instance;

    #endregion

    #region Pool对象池

    public ObjectPool TrailPool;
    public ObjectPool TrailMaskPool;
    public ObjectPool DestroyFXPool;

    #endregion

    #region DestroyFX
    private void Awake()
    {
        // When several exist, the last one to wake is kept.
        instance = this;
    }

    public ParticleSystem GetDestroyFX()
    {
        return DestroyFXPool.GetNext().GetComponent<ParticleSystem>();
    }
    #endregion

    #region Trail

    public GameObject GetTrail()
    {
        return TrailPool.GetNext();
    }
    #endregion

    #region TrailMask

    public GameObject GetTrailMask()
    {
        return TrailMaskPool.GetNext();
    }
    #endregion
}
