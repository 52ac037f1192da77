/*
 * Static helpers for Unity scenes: time-based random seeding and percentage rolls, placing a point
 * at an angle in the XY plane, a raycast limited to the segment between two points, instantiation
 * under a parent that keeps the prefab's scale, pausing and resuming, and list dedupe and random
 * picks. None of it keeps state of its own. Pause and resume act on the global Time.timeScale and
 * on iTween, and the random helpers draw from UnityEngine.Random, which InitializeRandomSeed
 * reseeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Teltetor
{
    public static class Utils
    {
        static Utils()
        {
        }

        public static void InitializeRandomSeed(int seed = 0)
        {
            // Millisecond is 0 to 999, so the seed is the given offset plus a value in that range.
            UnityEngine.Random.seed = DateTime.Now.Millisecond + seed;
        }

        public static bool RaycastBetween2Points(Vector3 point1, Vector3 point2, out RaycastHit hit)
        {
            float dist = Vector3.Distance(point1, point2);
            Vector3 dir = Vector3.Normalize(point2 - point1);

            // Limiting the ray length to the distance means only hits between the two points
            // count, not hits beyond point2.
            return Physics.Raycast(point1, dir, out hit, dist);
        }

        public static Vector3 Rotate2DBasedOnOrigin(Vector3 point, float angle)
        {
            // The point is placed at the given absolute angle, not turned by it: (3,4,z) at 90
            // degrees keeps distance 5 from the z axis and becomes (0,5,z).
            double radian = (Math.PI * angle) / 180;
            float distance = Vector3.Distance(new Vector3(0, 0, point.z), point);
            point.x = distance * (float)Math.Cos(radian);
            point.y = distance * (float)Math.Sin(radian);
            return point;
        }

        public static Vector3 Rotate2D(Vector3 point, Vector3 origin, float angle)
        {
            double radian = (Math.PI * angle) / 180;
            // Origin's z is replaced by point's z, so only the XY distance counts and point.z is
            // kept in the result.
            float distance = Vector3.Distance(new Vector3(origin.x, origin.y, point.z), point);
            point.x = distance * (float)Math.Cos(radian) + origin.x;
            point.y = distance * (float)Math.Sin(radian) + origin.y;
            return point;
        }

        public static T FindComponentOf<T>(string gameObjectName)
            where T : Component
        {
            var container = GameObject.Find(gameObjectName);
            if (container != null)
            {
                return container.GetComponent<T>();
            }
            // Null when no object has that name; GetComponent can also give null if the object
            // lacks T.
            return null;
        }

        public static T InstantiateEx<T>(GameObject prefab, Vector3 position, Transform parent)
            where T : Component
        {
            var r = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity) as GameObject;
            var c = r.GetComponent<T>();
            // Reparenting through transform.parent keeps the world pose, which changes localScale,
            // so the scale is saved and restored; position is then reapplied as a position local
            // to parent.
            var originalScale = c.transform.localScale;
            c.transform.parent = parent;
            c.transform.localScale = originalScale;
            c.transform.localPosition = position;
            return c;
        }

        public static GameObject InstantiateGameObject(GameObject gameObject, Vector3 position, Transform parent)
        {
            var r = UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity) as GameObject;
            var originalScale = r.transform.localScale;
            r.transform.parent = parent;
            r.transform.localScale = originalScale;
            r.transform.localPosition = position;
            return r;
        }

        public static T InstantiateComponent<T>()
            where T : Component
        {
            var go = new GameObject();
            var component = go.AddComponent<T>();
            // The new object is named after the component's full type name.
            go.name = component.GetType().FullName;
            return component;
        }

        public static void GamePause()
        {
			Time.timeScale = 0.0f;
            iTween.Pause();
        }

        public static void GameResume()
        {
			// Resuming always sets scale 1, not whatever it was before pausing.
			Time.timeScale = 1.0f;
            iTween.Resume();
        }

        public static bool RandomRange(float rangeFrom, float rangeTo, float hitPercentage)
        {
            float rand = UnityEngine.Random.Range(rangeFrom, rangeTo);
            // The float roll includes both ends, so IsHitProbability(30) is true for a roll of 0
            // to 30 out of 0 to 100, about 30 percent.
            if (rand <= hitPercentage)
            {
                return true;
            }

            return false;
        }

        public static bool IsHitProbability(float hitPercentage)
        {
            return RandomRange(0, 100, hitPercentage);
        }

        public static List<T> DistinctList<T>(List<T> source)
        {
            // Keeps the first occurrence of each item in source order, using default equality.
            List<T> results = new List<T>();
            foreach (T obj in source)
            {
                if (!results.Contains(obj))
                    results.Add(obj);
            }
            return results;
        }

        public static T GetRandomInList<T>(List<T> list)
        {
            // The int overload excludes the upper bound, so the index stays within 0 to Count-1.
            int index = UnityEngine.Random.Range(0, list.Count);
            return list[index];
        }

        /// <summary>
        /// Rerolls until the pick differs from exclude. A single-item list returns that item even
        /// if it equals exclude, and a list of nothing but exclude returns its first item.
        /// </summary>
        public static T GetRandomInList<T>(List<T> list, T exclude)
        {
            T selected = exclude;

            // Without this check the loop below would never end when no item differs from exclude;
            // an empty list also lands here and throws on list[0].
            if (list.Count == 1 || list.TrueForAll(item => EqualityComparer<T>.Default.Equals(item, exclude)))
            {
                return list[0];
            }

            while (EqualityComparer<T>.Default.Equals(selected, exclude))
            {
                int index = UnityEngine.Random.Range(0, list.Count);
                selected = list[index];
            }
            return selected;
        }
    }
}
