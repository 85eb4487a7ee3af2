/*
 * A scene singleton that hides objects after a delay and keeps them in pool. The delay runs as a
 * coroutine on this component, so it only completes while this GameObject stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class ObjectPool : MonoBehaviour
    {
        public static ObjectPool instance;
        public List<GameObject> pool = new List<GameObject>();

        void Awake()
        {
            instance = this;
        }

        /// <summary>After delay seconds hides obj and keeps it in the pool.</summary>
        public void PutObject(GameObject obj, float delay)
        {
            // Putting the same object twice adds it to pool twice.
            StartCoroutine(Put(obj, delay));
        }

        IEnumerator Put(GameObject obj, float delay)
        {
            yield return new WaitForSeconds(delay);
            obj.SetActive(false);
            pool.Add(obj);
        }
    }
}
