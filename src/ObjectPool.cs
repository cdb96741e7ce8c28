using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
	public GameObject m_prefab;
	public GameObject[] m_pool;
	public int m_poolSize = 1;
	public int reallocationSize = 1;
	private int m_index = -1;

    /// <summary>
    /// Awake adds reallocationSize new instances to whatever m_pool already holds.
    /// </summary>
    void Awake() {
		Reallocate();
	}

  	public GameObject GetNext() {
		for( int i = 0; i < m_poolSize; i++ ) {
            //do we have pooled, inactive instance?
            m_index = (m_index + 1) % m_poolSize;
			GameObject _object = m_pool[ m_index ];
			if( _object.activeSelf == false ) {
				_object.SetActive( true );
				return _object;
			}
        }
		
        //Pool has no available objects in pool.
        Reallocate();
		// Retry against the grown pool, which now has inactive instances.
		return GetNext();
    }

	/// <summary>
	/// Keeps every existing entry and appends new inactive children, so the pool only grows.
	/// m_poolSize follows the array length.
	/// </summary>
	private void Reallocate() {
		//otherwise, we must reallocate.
		List<GameObject> _objects = new List<GameObject>();
		_objects.AddRange(m_pool);

		for( int i = 0; i < reallocationSize; i++ ) {
		    //instantiate new prefab
			GameObject _object = GameObject.Instantiate( m_prefab );
			// false keeps the prefab's local transform under the pool.
			_object.transform.SetParent( transform, false );
            _object.SetActive(false);

            //append list
            _objects.Add(_object);
		}

        //set the new pool and pool size
        m_pool = _objects.ToArray();
        m_poolSize = _objects.Count;
    }

	public void ResetAll() {
		//simply iterate across pool and deactivate.
		foreach (GameObject _go in m_pool ) {
			_go.SetActive(false);
		}
	}

}
