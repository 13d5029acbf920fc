/*
 * A ScriptableObject asset that MenuManager loads from Resources; it lists menus shared across
 * scenes and builds them on demand. CreateMenu strips the prefix from the requested id and finds
 * the matching entry. It instantiates that entry's prefab, inactive, under a chosen parent, and
 * returns a MenuInfo whose id carries the prefix again. GetMessageMenus registers each entry whose
 * prefab has a MessageMenu as the message window for that message type, also under the prefixed
 * id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.UI
{
    [CreateAssetMenu(fileName = "GlobalMenuData", menuName = "WelbeVel/GlobalMenuData", order = 1)]
    [Serializable]
    public class GlobalMenuData : ScriptableObject
    {
        public string Prefix = "Global/";
        public GlobalMenuInfo[] Menus;

        /// <summary>
        /// Create the menu based on the id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="transform">  for the parent </param>
        /// <returns></returns>
        public MenuInfo CreateMenu(string id, Transform transform)
        {
            // Replace removes every occurrence, so with the default prefix both "Global/Pause" and
            // "Pause" resolve to the entry "Pause"; a null id throws here.
            id = id.Replace(Prefix, string.Empty);
            GlobalMenuInfo globalMenu = Array.Find(Menus, m => m.Id == id);
            if (globalMenu == null)
                return null;
            if (globalMenu.MenuPrefab == null )
            {
                Debug.LogError("Menu " + globalMenu.Id + " has no MenuRect defined");
                return null;
            }

            Transform parent = transform;
            // The first name found by Transform.Find under transform wins, either as a direct
            // child or as a slash path. With no match the menu goes under transform itself. A null
            // ParentName array throws.
            foreach (string parentName in globalMenu.ParentName)
            {
                Transform parentCheck = transform.Find(parentName);
                if (parentCheck != null)
                {
                    parent = parentCheck;
                    break;
                }
                
            }
            GameObject newMenu = Instantiate(globalMenu.MenuPrefab.gameObject, parent);
            // Created inactive; showing it is left to whoever opens the menu.
            newMenu.SetActive(false);
            // The implicit conversion builds a fresh MenuInfo, so the two assignments below leave
            // the asset's entry unchanged.
            MenuInfo menuInfo = globalMenu;
            menuInfo.Id = Prefix + id;
            menuInfo.MenuRect = newMenu.transform;
            return menuInfo;
        }

        public void GetMessageMenus(ref Dictionary<MessageType, MessageWindowsInfo> messagesWindows)
        {
            foreach (GlobalMenuInfo menuInfo in Menus)
            {
                if(menuInfo.MenuPrefab == null) continue;
                MessageMenu messageMenu = menuInfo.MenuPrefab.GetComponent<MessageMenu>();
                // A type already in the dictionary is skipped, so a window registered earlier,
                // such as one from MenuManager's own list in Awake, keeps its slot.
                if (messageMenu != null && !messagesWindows.ContainsKey(messageMenu.MessageType) )
                {
                    MessageWindowsInfo messageWindowsInfo = new MessageWindowsInfo() {id = Prefix + menuInfo.Id, messageMenu = messageMenu};
                    messagesWindows.Add(messageMenu.MessageType, messageWindowsInfo);
                }
            }
        }

    }
}
