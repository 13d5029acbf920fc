/*
 * A test component for the cloud store. Awake subscribes to the load and save events. Its public
 * methods authenticate the social user, start a load, or write one of three fixed strings under
 * the "Test" key and save it. The load handler logs the "Test" key, with "No data" as the
 * fallback.
 */
using UnityEngine;
using WelbeVel.Cloud;


    public class CloudTestScript : MonoBehaviour
    {
        public UnityEngine.UI.Text TextUI;

        public void Awake()
        {
            CloudDatabase.OnDataLoaded += ShowLoadedData;
            // CloudDatabase clears DataSaved after it fires once, so only the first completed save
            // after Awake is logged here.
            CloudDatabase.DataSaved += OnDataSaved;
        }
        public void ShowLoadedData()
        {
            Debug.Log(CloudDatabase.GetString("Test", "No data"));
        }

        void OnDataSaved(bool state)
        {
            Debug.Log("Save succesful: " + state);
        }

        public void Load()
        {
            CloudDatabase.Load();
        }

        public void Login()
        {
            UnityEngine.Social.localUser.Authenticate((b) =>
            {
                Debug.Log("Authenticate susceeded: " + b);
            });
        }

        public void SaveButton1()
        {
            CloudDatabase.SetString("Test", "Hallo 1");
            CloudDatabase.Save();
        }
        
        public void SaveButton2()
        {
            CloudDatabase.SetString("Test", "Hallo 2");
            CloudDatabase.Save();
        }

        public void SaveButton3()
        {
            CloudDatabase.SetString("Test", "Hallo 3");
            CloudDatabase.Save();
        }
    }
