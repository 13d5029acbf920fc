/*
 * Keeps a scene-wide manager of named SlotAndKeyGroup objects, running in edit mode too. Groups
 * and Names are parallel lists where the same index refers to the same group. AddGroup creates a
 * child object with the component and appends to both lists. RemoveGroup finds the index by name
 * in Groups and removes that index from both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.UI.SK
{
    [System.Serializable]
    [ExecuteInEditMode]
    public class SlotAndKeyManager : MonoBehaviour
    {
        /// <summary>
        /// Not serialized; each Awake overwrites it, so the manager that woke last is the one
        /// Instance returns.
        /// </summary>
        [System.NonSerialized]
        protected static SlotAndKeyManager _instance;


        [SerializeField]
        public List<SlotAndKeyGroup> Groups = new List<SlotAndKeyGroup>();

        [SerializeField]
        public List<string> Names = new List<string>();

        public string DefaultName = "DefaultKeysParent";
        public bool DynamicMenu = true;
        public float DefaultMoveTime = 0.1f;

        public float RefreshMultiplier = 0.5f;

        public bool Stubborn = true;

        private bool disable = true;

        public void UpdateInstance()
        {
            _instance = this;
        }
        /// <summary>
        /// Falls back to FindObjectOfType when no manager has registered, and returns null if the
        /// scene holds none.
        /// </summary>
        public static SlotAndKeyManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (SlotAndKeyManager)FindObjectOfType(typeof(SlotAndKeyManager));
                }

                return _instance;
            }
        }

        protected virtual void Awake()
        {
            UpdateInstance();
        }

        public void AddGroup(string p_name)
        {
            // Empty names and names already in Names are ignored, so no two groups share a name
            // through this method.
            if (p_name == string.Empty || Names.Contains(p_name))
                return;

            GameObject newGroupObject = new GameObject();
            newGroupObject.name = p_name;
            SlotAndKeyGroup group = newGroupObject.AddComponent<SlotAndKeyGroup>();
            group.Name = p_name;
            Groups.Add(group);
            Transform trans= newGroupObject.transform;
            trans.SetParent(transform);
            
            newGroupObject.transform.localScale = new Vector3(1, 1, 1);
            // Sets the world position, not the local one, to the origin.
            newGroupObject.transform.position = new Vector3(0, 0, 0);

            Names.Add(p_name);
            Debug.Log("New group: " + p_name + " has been spawned as a child of this manager. Please place it in the scene hierarchy.");
        }

        public void RemoveGroup(string p_name)
        {
            int groupIndex = GetGroupIndex(p_name);
            if (groupIndex == -1)
                return;

            // A group object already deleted from the scene compares equal to null in Unity, and
            // its entry is still removed from both lists.
            if (Groups[groupIndex] != null)
                DestroyImmediate(Groups[groupIndex].gameObject);

            Groups.RemoveAt(groupIndex);
            Names.RemoveAt(groupIndex);
            Debug.Log("Group: " + p_name + " has been removed.");
        }

        public SlotAndKeyGroup GetGroup(string p_name)
        {
            for (int i = 0, groupCount = Groups.Count; i < groupCount; ++i)
            {
                if (Groups[i].Name == p_name)
                    return Groups[i];
            }

            return null;
        }

        public int GetGroupIndex(string p_name)
        {
            for (int i = 0, groupCount = Groups.Count; i < groupCount; ++i)
            {
                if (Groups[i].Name == p_name)
                    return i;
            }

            return -1;
        }
    }
}
