/*
 * Transform helpers: one returns the last child, throwing on an empty parent since index -1 is out
 * of range; the other destroys every child's GameObject.
 */
using UnityEngine;

namespace Utils
{
    public static class GameObjectHelper
    {
        public static Transform GetLastChild(Transform parent)
        {
            return parent.GetChild(parent.childCount - 1);
        }

        public static void DestroyAllChildren(Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; --i)
            {
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }
    }
}
