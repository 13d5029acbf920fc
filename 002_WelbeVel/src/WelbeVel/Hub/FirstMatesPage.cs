/*
 * Builds one CommanderUI row under Content for each commander in Database.Instance.Commanders when
 * menu data is first assigned. Later assignments of a different MenuBaseData only push the new
 * data into the existing rows by index.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Utility;

namespace WelbeVel.Hub
{
    public class FirstMatesPage : MonoBehaviour, IMenuData
    {
        public Transform Content;
        public CommanderUI FirstMatesPrefab;

        protected MenuBaseData _menuData;
        protected CommanderUI[] _commanderUIs;

        public MenuBaseData MenuData { get { return _menuData; } set { SetMenuData(value); } }

        /// <summary>
        /// Re-assigning the same reference does nothing; rows are built only on the first
        /// assignment, so commanders added to the database afterwards get no row.
        /// </summary>
        protected virtual void SetMenuData(MenuBaseData MenuData)
        {
            if (_menuData == null)
            {
                _menuData = MenuData;
                // CreateFirstMatesList reads the MenuData getter, so _menuData has to be set
                // before it runs.
                CreateFirstMatesList();
            }
            else if (MenuData != _menuData)
            {
                _menuData = MenuData;
                for (int i = 0; i < _commanderUIs.Length; i++)
                {
                    _commanderUIs[i].SetCommanderUI(i, MenuData);
                }
            }
        }

        protected virtual void CreateFirstMatesList()
        {
            List<CommanderDataObject> commanderList = Database.Instance.Commanders;

            // The array index matches the commander index, which is the index passed to
            // SetCommanderUI.
            _commanderUIs = new CommanderUI[commanderList.Count];

            for (int i = 0; i < commanderList.Count; i++)
            {
                CommanderDataObject dataObject = commanderList[i];

                Transform firstMateObj = Instantiate(FirstMatesPrefab.gameObject, Content).transform;
                // The cast throws InvalidCastException if the prefab root has no RectTransform.
                RectTransform rt = (RectTransform)firstMateObj.transform;

                rt.ResetLocalRectTransform();

                // The clone is activated explicitly, which also covers a prefab saved inactive.
                firstMateObj.gameObject.SetActive(true);

                CommanderUI item = firstMateObj.GetComponent<CommanderUI>();

                item.SetCommanderUI(i, MenuData);

                _commanderUIs[i] = item;
            }
        }
    }
}
