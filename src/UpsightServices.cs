/*
 * Exposes Android and iOS token, secret and project-number strings as inspector fields, and
 * publishes itself through a static instance.
 */
using UnityEngine;

public class UpsightServices : MonoBehaviour {



        /// <summary>
        /// Assigned in Awake, so it holds the most recently awakened instance and is null before
        /// any instance awakes.
        /// </summary>
        public static UpsightServices inst;

        public string androidAppToken = "YOUR_ANDROID_APP_TOKEN";
        public string androidAppSecret = "YOUR_ANDROID_APP_SECRET";
        public string gcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";

        public string iosAppToken = "YOUR_IOS_APP_TOKEN";
        public string iosAppSecret = "YOUR_IOS_APP_SECRET";

        int _moreGamesBadgeCount = -1;

        void Awake()
        {
            inst = this;
        }

        // Use this for initialization
        void Start()
        {

        }

        void OnApplicationPause(bool pauseStatus)
        {
        }

        public void ShowUpsightInterstitial(string tag)
        {
        } 

        public void ShowUpsightLevelComplete()
        {
        }

        public void ShowUpsightLevelComplete2()
        {
        }
    }
