/*
 * Runs the hangar. It shows the car in Cars at index PlayerData.ActiveCar, steps that index on the
 * next and previous buttons, and has HangarScoreSystem lock or unlock the race button after each
 * change. The race button starts a HUD fade with StartRace as its callback. StartRace picks a
 * level and a traffic mode from the saved high score and loads the scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using VRStandardAssets.Utils;

namespace VRStandardAssets.Utils
{
    public class UIContoll : MonoBehaviour
    {
        public VRInput VInput;
        public LevelName Level;
        public GameObject[] Cars;
        public HangarScoreSystem ScoreSystem;

        void Start()
        {
            // Called with the car count before ActiveCar picks the shown car.
            PlayerData.Init(Cars.Length);
            Cars[PlayerData.ActiveCar].SetActive(true);
            ScoreSystem.OnCarChange();
        }

        void OnEnable()
        {
            ButtonAction.OnButtonActivate += OnButtonAction;
            VInput.OnCancel += OnCancelButton;
        }

        void OnDisable()
        {
            ButtonAction.OnButtonActivate -= OnButtonAction;
            VInput.OnCancel -= OnCancelButton;
        }
        #region OnButton
        void OnButtonAction(ButtonActionType BType)
        {
            switch (BType)
            {
                case ButtonActionType._CAR_NEXT:
                    // The post-increment hides the old car, then the new index shows its car.
                    Cars[PlayerData.ActiveCar++].SetActive(false);
                    Cars[PlayerData.ActiveCar].SetActive(true);
                    ScoreSystem.OnCarChange();
                    break;
                case ButtonActionType._CAR_PREVIOS:
                    Cars[PlayerData.ActiveCar--].SetActive(false);
                    Cars[PlayerData.ActiveCar].SetActive(true);
                    ScoreSystem.OnCarChange();
                    break;
                case ButtonActionType._RACE:
                    EventManager.Broadcast(GameEvent._HUD_Fade, 1, 1f, new UnityEngine.Events.UnityAction(StartRace));
                    break;
            }
        }

        void StartRace()
        {
            int HiScore = PlayerPrefs.GetInt("RHiScore");
            int UnLockID = 0;

            // Scans from the highest threshold down and keeps the first index the high score
            // reaches. With thresholds 0, 500 and 2000 and a score of 800, it stops at 1; if none
            // is reached, UnLockID stays 0.
            for (int i = PlayerData.UnlockScore.Length - 1; i >= 0; i--)
            {
                if (PlayerData.UnlockScore[i] <= HiScore)
                {
                    UnLockID = i;
                    break;
                }
            }

            // Tier 0 plays Arizona one-way and records it as the last level, tier 1 alternates
            // levels, and tier 2 alternates both level and traffic mode.
            switch (UnLockID)
            {
                case 0:
                    Level = LevelName.Arizona;
                    GameSettings._TrafficType = TrafficType.OneWay;
                    PlayerPrefs.SetInt("LastLevel",(int)Level);
                    break;
                case 1:
                    Level = GetNextLevel();
                    GameSettings._TrafficType = TrafficType.OneWay;
                    break;
                case 2:
                    Level = GetNextLevel();
                    GameSettings._TrafficType = GetTrafficType();
                    break;
            }

            GameSettings._CurrentLevel = Level;
            // The scene is loaded by the build index equal to the LevelName value.
            SceneManager.LoadSceneAsync((int)Level);
        }
        #endregion

        void OnCancelButton()
        {
        }
        #region LevelName
        LevelName GetNextLevel()
        {
            int _LastLevel = PlayerPrefs.GetInt("LastLevel");
            // Toggles between Arizona and CityNight: any stored value other than Arizona yields
            // Arizona. The result is saved, so the next race flips again.
            if (_LastLevel == (int)LevelName.Arizona) { _LastLevel = (int)LevelName.CityNight; }
            else { _LastLevel = (int)LevelName.Arizona; }
            PlayerPrefs.SetInt("LastLevel", _LastLevel);
            return (LevelName)_LastLevel;
        }
        #endregion
        #region TrafficType 
        TrafficType GetTrafficType()
        {
            int _NextDriveMode = PlayerPrefs.GetInt("DriveMode");
            // Same toggle for traffic: OneWay becomes TwoWay and anything else becomes OneWay,
            // saved under DriveMode.
            if (_NextDriveMode == (int)TrafficType.OneWay) { _NextDriveMode = (int)TrafficType.TwoWay; }
            else { _NextDriveMode = (int)TrafficType.OneWay; }
            PlayerPrefs.SetInt("DriveMode", _NextDriveMode);
            return (TrafficType)_NextDriveMode;
        }
        #endregion
    }
}
