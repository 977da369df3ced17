// Stand-in for the PathologicalGames PoolManager asset: one pool, PoolBase, that spawns plain named
// objects, reuses despawned ones of the same name, and despawns after a delay on the engine clock.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        static SpawnPool pool;

        public static SpawnPool PoolBase
        {
            get
            {
                if (!pool) pool = new GameObject("PoolBase").AddComponent<SpawnPool>();
                return pool;
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        readonly List<Transform> spawned = new List<Transform>();
        readonly Dictionary<Transform, float> despawnAt = new Dictionary<Transform, float>();

        public Transform Spawn(string prefabName)
        {
            Transform t = spawned.FirstOrDefault(s => s && s.name == prefabName && !s.gameObject.activeSelf);
            if (t == null)
            {
                t = new GameObject(prefabName).transform;
                spawned.Add(t);
            }
            t.gameObject.SetActive(true);
            return t;
        }

        public void Despawn(Transform instance, float seconds) { despawnAt[instance] = Time.time + seconds; }

        public void DespawnAll()
        {
            foreach (Transform t in spawned) if (t) t.gameObject.SetActive(false);
            despawnAt.Clear();
        }

        void Update()
        {
            foreach (KeyValuePair<Transform, float> pair in despawnAt.ToList())
            {
                if (pair.Value > Time.time) continue;
                if (pair.Key) pair.Key.gameObject.SetActive(false);
                despawnAt.Remove(pair.Key);
            }
            spawned.RemoveAll(t => !t);
        }
    }
}
