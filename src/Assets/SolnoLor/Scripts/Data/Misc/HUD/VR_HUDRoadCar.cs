using UnityEngine;
using System.Collections;
using VRStandardAssets;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

namespace VRStandardAssets.Utils
{

    /// <summary>
    /// Race HUD. Runs the start countdown, the pause menu and the game-over results, driven by
    /// EventManager events and ButtonAction clicks.
    /// </summary>
    public class VR_HUDRoadCar : MonoBehaviour
    {
        public VREyeRaycaster VRRaycasterCamera;
        public VRInput VInput;                // The VRInput Component instance
        public GameObject PauseUICursor;                // parent GameObject which contains Pause View
        public GameObject GameOverUICursor;                // parent GameObject which contains ShowGameOverWindow

        public Text GameScore;                // Reference to the Text component that will display Score in GameOver Menu
        public Text HiScore;                  // Reference to the Text component that will display the High Score in GameOver Menu
        public Text GameDistance;             // Reference to the Text component that will display the traveled distance in GameOver Menu
        public Text HiDistance;               // Reference to the Text component that will display the High Distance traveled in GameOver Menu

        public Transform LabelScore;          // Reference to the Transform to which Score text belongs in GameOver Menu
        public Transform LabelHiScore;        // Reference to the Transform to which High Score text belongs in GameOver Menu
        public Transform LabelDistance;       // Reference to the Transform to which Distance text belongs in GameOver Menu
        public Transform LabelHiDistance;     // Reference to the Transform to which High Distance text belongs in GameOver Menu

        public Transform BestDistance;        // Reference to the Transform to which traveled distance text belongs in GameOver Menu
        public Transform BestScore;           // Reference to the Transform to which traveled Score text belongs in GameOver Menu

        public Transform btnToHangar;         // Reference to the Transform to which To Hangar button belongs in GameOver Menu
        public Transform btnReset;            // Reference to the Transform to which Reset Game button belongs in GameOver Menu

        public CameraCantroller ActiveCamera; // Reference to the CameraCantroller instance
        public Text labelSpeed;               // Reference to the Text component which displays Car speed
        public Text labelDistanceMeter;       // Reference to the Text component which displays Car distance
        public Text labelHealth;              // Reference to the Text component which displays Car health
        public Text labelScore;               // Reference to the Text component which displays Car score
        public float MaxSpeed;

        public GameObject PauseMenu;          // Reference to the GameObject which contain Pause UI
        public Transform PauseCamera;         // Reference to Camera in PauseMenu


        public GameObject GameOverObj;        // Reference to the GameObject which contain ShowGameOverWindow
        private ControllerCar controllerCar;  // Reference to  the ControllerCar instance

        private bool isActive;                // determines whenever the inspector get a component ControllerCar or not
        public GameObject StartGame;          // Reference to GameObject which contains StartGame UI information
        public Text labelStartGame;           // Reference to the Text component which displays the start countdown

        private bool UnPauseProcess;          // determines the game whether in Start State or not

        public Image Sound;                   // Reference to the Image which contains Sound On/Off button in Pause Menu
        public Image Music;                   // Reference to the Image which contains Music On/Off button in Pause Menu
        public Sprite[] MusicSprites;         // Reference to the Sprites for   Music On/Off button
        public Sprite[] SoundSprites;         // Reference to the Sprites for   Sound On/Off button

        public RectTransform[] CameraSwitchButtons;

        /// <summary>
        /// The last floored distance from FixedUpdate. The game-over window shows this value and
        /// compares it with the best.
        /// </summary>
        private int Distance;

        void Start()
        {
            // Every race begins with the 3-2-1-GO countdown.
            StartCoroutine("StartGamePause");
        }
        void OnEnable()
        {
            // Each listener added here is removed in OnDisable. ButtonAction.OnButtonActivate is
            // static, so a missed removal would keep calling this HUD after its scene unloads.
            EventManager.AddListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToCarController);
            EventManager.AddListener(GameEvent._CarCrashed, OnGameOver);
            VInput.OnCancel += OnCancelButton;
            VInput.OnClick += Pause;
            ButtonAction.OnButtonActivate += OnButtonAction;
        }

        void OnDisable()
        {
            EventManager.RemoveListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToCarController);
            EventManager.RemoveListener(GameEvent._CarCrashed, OnGameOver);
            VInput.OnCancel -= OnCancelButton;
            VInput.OnClick -= Pause;
            ButtonAction.OnButtonActivate -= OnButtonAction;
        }

        /// <summary>
        /// Receives every ButtonAction in the scene. The click sound plays for every type,
        /// including types with no case here.
        /// </summary>
        private void OnButtonAction(ButtonActionType BType)
        {
            switch (BType)
            {
                case ButtonActionType._ROAD_CONTINUE: Pause(); break;
                // The scene change is passed as the fade's completion callback, so the load
                // happens after the fade.
                case ButtonActionType._ROAD_TOHANGAR: EventManager.Broadcast<int, float, UnityAction>(GameEvent._HUD_Fade, 1, 1, ToHangar); break;
                case ButtonActionType._ROAD_RESTART: EventManager.Broadcast<int, float, UnityAction>(GameEvent._HUD_Fade, 1, 1, Restart); break;

                // The setter persists the flag, and SharedAudio.Update applies it on the next
                // frame.
                case ButtonActionType._SOUND_SWITCH: SoundSettings.Sound = !SoundSettings.Sound; SetButtonStatus(Sound, SoundSettings.Sound, SoundSprites); break;
                case ButtonActionType._MUSIC_SWITCH: SoundSettings.Music = !SoundSettings.Music; SetButtonStatus(Music, SoundSettings.Music, MusicSprites); break;

                // Ids 0, 1 and 2 must match the order of CameraSwitchButtons and the values
                // broadcast with _SwitchCamera.
                case ButtonActionType._SwitchCamera_Top: SetActiveCamera(0); EventManager.Broadcast<int>(GameEvent._SwitchCamera, 0); Debug.Log("check\t" + 0); break;
                case ButtonActionType._SwitchCamera_Float: SetActiveCamera(1); EventManager.Broadcast<int>(GameEvent._SwitchCamera, 1); break;
                case ButtonActionType._SwitchCamera_Hood: SetActiveCamera(2); EventManager.Broadcast<int>(GameEvent._SwitchCamera, 2); break;
            }
            Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._Click);
        }

        /// <summary>
        /// sets the active camera(0- Top, 1-Floating, 2- hood)
        /// </summary>
        /// <param name="CameraID"> type of the camera </param>
        private void SetActiveCamera(int CameraID)
        {
            // Needs at least three entries in CameraSwitchButtons. The selected button grows to
            // 1.1 and the others shrink to 0.8.
            for(int i = 0;i<3;i++)
            {
                if (CameraID == i)
                {
                    CameraSwitchButtons[i].DOScale(1.1f, 0.5f).SetEase(Ease.OutBounce);
                }
                else 
                    CameraSwitchButtons[i].DOScale(0.8f, 0.5f);

            }
            // Saved so the pause menu can restore the highlight when it reopens.
            PlayerPrefs.SetInt("ActiveCamera", CameraID);
            
        }

        private void ToHangar()
        {
            SceneManager.LoadScene((int)LevelName.Hangar);
        }

        private void Restart()
        {
            SceneManager.LoadScene((int)GameSettings._CurrentLevel);
        }

        /// <summary>
        /// sets the status of the Sound or Music button
        /// </summary>
        /// <param name="but"> the Image of the Sound or Music button</param>
        /// <param name="Status"> the whether in Enable or Disable state</param>
        /// <param name="sprites"></param>
        void SetButtonStatus(Image but, bool Status, Sprite[] sprites)
        {
            // sprites[0] is the enabled image and sprites[1] the disabled one.
            if (Status) but.sprite = sprites[0];
            else but.sprite = sprites[1];
        }

        /// <summary>
        /// sets some configurations after the crash
        /// </summary>
        void OnGameOver()
        {
            // The window appears 3 seconds after the crash.
            Invoke("ShowGameOverWindow", 3);
        }

        IEnumerator CameraHook(Transform parent)
        {
            // Each step waits one frame. The first snaps the window to the camera. The second
            // moves it two levels up; SetParent keeps its world position by default, so it stays
            // where the camera was instead of following it. The parent needs a grandparent.
            yield return new WaitForEndOfFrame();
            GameOverObj.transform.SetParent(parent);
            GameOverObj.transform.localPosition = Vector3.zero;
            yield return new WaitForEndOfFrame();
            GameOverObj.transform.SetParent(parent.parent.parent);
            GameOverObj.SetActive(true);
        }

        void ShowGameOverWindow()
        {
            Transform cam = ActiveCamera.SetGameOverCamera();
            GameOverUICursor.SetActive(true);

            StartCoroutine(CameraHook(cam));

            // Gaze raycasts are moved to the game-over camera so its buttons can be hit.
            VRRaycasterCamera.m_Camera = cam;

            GameScore.text = string.Empty;
            HiScore.text = string.Empty;

            GameDistance.text = string.Empty;
            HiDistance.text = string.Empty;

            // The buttons cannot be gazed until they are fully revealed. The final tween's
            // OnComplete turns the colliders back on.
            btnToHangar.GetComponent<BoxCollider>().enabled = false;
            btnReset.GetComponent<BoxCollider>().enabled = false;
            // A zero-duration scale hides each item instantly before the reveal.
            btnToHangar.DOScale(0, 0);
            btnReset.DOScale(0, 0);
            LabelHiScore.DOScale(0, 0);

            LabelScore.DOScale(0, 0);
            LabelHiDistance.DOScale(0, 0);

            Sequence Seq = DOTween.Sequence();

            // A Sequence runs appended tweens one after another. An instant scale to 2 followed by
            // a 0.3 s shrink to 1 gives a pop.
            Seq.Append(LabelDistance.DOScale(2, 0))
                .Append(LabelDistance.DOScale(1, 0.3f).SetDelay(0.05f))
                .Append(GameDistance.DOText(Distance.ToString(), 0.5f, false, ScrambleMode.Numerals))
                .Append(LabelHiDistance.DOScale(2, 0))
                .Append(LabelHiDistance.DOScale(1, 0.3f).SetDelay(0.05f));

            // The best is saved now, before the animation reaches it. A missing key reads as 0, so
            // on the first run any positive distance counts as a record.
            int MaxDist = PlayerPrefs.GetInt("RHiDistance");
            bool Best = false;
            if (Distance > MaxDist){ MaxDist = Distance; PlayerPrefs.SetInt("RHiDistance", MaxDist); Best = true;}

            Seq.Append(HiDistance.DOText(MaxDist.ToString(), 0.5f, false, ScrambleMode.Numerals));

            if (Best){ BestDistance.DOScale(0, 0); BestDistance.gameObject.SetActive(true); Seq.Append(BestDistance.DOScale(1, 0.3f).SetDelay(0.05f)); }        

            Seq.Append(LabelScore.DOScale(2, 0))
                .Append(LabelScore.DOScale(1, 0.3f).SetDelay(0.05f))
                .Append(GameScore.DOText(labelScore.text, 0.5f, false, ScrambleMode.Numerals))
                .Append(LabelHiScore.DOScale(2, 0))
                .Append(LabelHiScore.DOScale(1, 0.3f).SetDelay(0.05f));

            int MaxScore = PlayerPrefs.GetInt("RHiScore");
            Best = false;
            // controllerCar must already be connected through _PlayerCarController. Flooring keeps
            // the saved value equal to the one shown.
            if (Mathf.FloorToInt(controllerCar.CarScore) > MaxScore)
            { 
                MaxScore = Mathf.FloorToInt(controllerCar.CarScore);
                PlayerPrefs.SetInt("RHiScore", MaxScore);
                Best = true;
            }    
                       
            HiScore.text = string.Empty;
            Seq.Append(HiScore.DOText(MaxScore.ToString(), 0.5f, false, ScrambleMode.Numerals));
            if (Best) //отображает надпись "лучший счёт"
            {
                BestScore.DOScale(0,0);
                BestScore.gameObject.SetActive(true);
                Seq.Append(BestScore.DOScale(1, 0.3f).SetDelay(0.05f));
            }

            // The buttons come last, so they become clickable only after every result has been
            // shown.
            Seq.Append(btnToHangar.DOScale(2, 0))
                .Append(btnToHangar.DOScale(1, 0.4f).SetDelay(0.05f))
                .Append(btnReset.DOScale(2, 0))
                .Append(btnReset.DOScale(1, 0.4f).SetDelay(0.05f)
                .OnComplete(() => {
                    btnToHangar.GetComponent<BoxCollider>().enabled = true;
                    btnReset.GetComponent<BoxCollider>().enabled = true;
                }));

            // Reports car, level, distance and floored score as the "GameOver" analytics event.
            Dictionary<string, object> parameters = new Dictionary<string, object>();   //фиксирует расстояние и очки
            parameters.Add("Car", PlayerData.ActiveCar);
            parameters.Add("Trace", GameSettings._CurrentLevel.ToString());
            parameters.Add("Dist", Distance);
            parameters.Add("Score", Mathf.FloorToInt(controllerCar.CarScore));
            Analytics.CustomEvent("GameOver", parameters);
        }

        IEnumerator StartGamePause()
        {
            // UnPauseProcess blocks Pause for the whole countdown.
            UnPauseProcess = true;
            EventManager.Broadcast(GameEvent._StartPause, true);
            StartGame.SetActive(true);
            // 3, 2 and 1 each show for one second, then GO for one more, about 4 s in total.
            for (int i = 3; i > 0; i--)
            {
                labelStartGame.text = i.ToString();
                yield return new WaitForSeconds(1);
            }
            labelStartGame.text = "GO!!!";
            yield return new WaitForSeconds(1);

            StartGame.SetActive(false);
            EventManager.Broadcast(GameEvent._StartPause, false);
            // The game resumes only here. This happens both at race start and after the pause menu
            // closes.
            EventManager.Broadcast(GameEvent._UnPause);
            UnPauseProcess = false;
        }

        /// <summary>
        /// Establishes a link with CarControllers
        /// </summary>
        /// <param name="_script"> instance of ControllerCar script </param>
        void ConnectToCarController(ControllerCar _script)
        {
            controllerCar = _script;
            labelHealth.text = controllerCar.CarHealth.ToString();              //инициализация значений
            isActive = true;
        }

        /// <summary>
        /// Manages pause menu 
        /// </summary>
        void Pause()
        {
            Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._Click);

            // The click sound still plays when the pause is refused. Requires controllerCar to be
            // connected.
            if (UnPauseProcess || controllerCar.CurrentCarHealth == 0) return;        //проверяем прошла-ли уже инициализация и пустой-ли у нас жизни или нет?

            // One call both opens and closes the menu. Closing does not resume directly; it reruns
            // the countdown, whose end broadcasts _UnPause.
            PauseMenu.SetActive(!PauseMenu.activeSelf);                               //обрабатываем рервый взгляд 

            if (PauseMenu.activeSelf)
            {
                SetActiveCamera(PlayerPrefs.GetInt("ActiveCamera"));   //ставим активную камеру

                SetButtonStatus(Sound, SoundSettings.Sound, SoundSprites);
                SetButtonStatus(Music, SoundSettings.Music, MusicSprites);

                // The main camera is off while the menu is shown, and gaze moves to PauseCamera.
                ActiveCamera.ActiveCamera.gameObject.SetActive(false);


                EventManager.Broadcast(GameEvent._Pause);                             //останавливаем игровой процесс
                PauseUICursor.SetActive(true);                                        //отображаем меню pause

                PauseCamera.eulerAngles = Vector3.zero;                               //сбрасываем камеру в меню, так как пользоавтель мог что-то покрутить там
                VRRaycasterCamera.m_Camera = PauseCamera;
            }
            else
            {
                ActiveCamera.ActiveCamera.gameObject.SetActive(true);                //включаем нашу главную камеру
                PauseUICursor.SetActive(false);                                       //выключаем цезурник для паузы
                StartCoroutine("StartGamePause");
            }
        }


        void OnCancelButton()
        {

        }

        void Update()
        {
        }

        void OnGUI()
        {
        }

        void FixedUpdate()
        {
            // isActive is set together with controllerCar in ConnectToCarController.
            if (controllerCar != null && isActive)
            {
                // Speed is rounded, but distance and score are floored. For example, 12.7 shows as
                // 13 for speed and as 12 for distance.
                int Speed = Mathf.RoundToInt(controllerCar.CarSpeed);
                labelSpeed.text = Speed.ToString();         //в процессе обновляем переменные если инспектор готов
                Distance = Mathf.FloorToInt(controllerCar.CarDistance);
                labelDistanceMeter.text = Distance.ToString();
                labelHealth.text = controllerCar.CurrentCarHealth.ToString();
                labelScore.text = Mathf.FloorToInt(controllerCar.CarScore).ToString();
            }
        }

    }
}
