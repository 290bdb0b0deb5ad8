/*
 * Drives the loading screen between scenes in one of two modes chosen by the init data: a cutscene
 * with music and a text carousel, or a progress slider with a random help tip. LoadProcess runs
 * the optional init coroutine, then starts the multi-scene load with scene activation held back
 * until EndFade. On the first transition EndFade is called as soon as loading finishes. On later
 * transitions the end of loading shows a tap-to-end button, and EndLoading starts a fade whose end
 * calls EndFade. In cutscene mode the end of the carousel or the Escape key calls EndLoading, and
 * taps after the load completes show a skip hint for a while.
 */
using System;
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine.Serialization;
using UnityEngine;
using UnityEngine.UI;
using TorvaRio.DeadlyRage.UI;

namespace TorvaRio.DeadlyRage.Managers
{
    public class LoadingScene : Manager<LoadingScene>
    {
        [FormerlySerializedAs("sceneName"), SerializeField]
        private string _sceneName;

        [FormerlySerializedAs("slider"), SerializeField]
        private Slider _slider;

        [FormerlySerializedAs("helpText"), SerializeField]
        private LocalizedText _helpText;

        [FormerlySerializedAs("helpPanel"), SerializeField]
        private GameObject _helpPanel;

        [FormerlySerializedAs("tapToSkipText"), SerializeField]
        private LocalizedText _tapToSkipText;

        [FormerlySerializedAs("tapToEndButton"), SerializeField]
        private GameObject _tapToEndButton;
        
        [FormerlySerializedAs("textCarousel"), SerializeField]
        private TextCarousel _textCarousel;
        
        [FormerlySerializedAs("skipTextDuration"), SerializeField]
        private float _skipTextDuration;

        /// <summary>
        /// Guards EndLoading so the fade is triggered only once.
        /// </summary>
        private bool _end;

        private LoadingInitData _initData;

        private IEventManager _eventManager;
        private IAudioManager _audioManager;
        private GestureDetector _gestureDetector;
        private ILocalizationManager _localizationManager;
        private CutSceneManager _cutSceneManager;
        private IGameManager _gameManager;

        private MultiSceneLoading _loading;

        private float _totalTime;

        /// <summary>
        /// Seconds left for the skip hint; zero while it is hidden.
        /// </summary>
        private float _skipTextTime;

        /// <summary>
        /// Set by EndFade; lets LoadProcess start the load with activation already allowed when the
        /// fade finished first.
        /// </summary>
        private bool _faded;
        
        
        protected override void OnInit(Context context)
        {
            _eventManager = context.Get<IEventManager>();
            _audioManager = context.Get<IAudioManager>();
            _gestureDetector = context.Get<GestureDetector>();
            _initData = context.Get<LoadingInitData>();
            _localizationManager = context.Get<ILocalizationManager>();
            _cutSceneManager = context.Get<CutSceneManager>();
            _gameManager = context.Get<IGameManager>();
            if (_initData.cutScene)
            {
                StartCutScene();
            }
            else
            {
                DataStorage dataStorage = context.Get<DataStorage>();
                // The first transition shows no help tip.
                if (_gameManager.TransitionNumber == 1)
                {
                    _helpPanel.SetActive(false);
                }
                else
                {
                    // Random.Range with int bounds excludes the upper bound, so any index of
                    // HelpTexts can be picked.
                    _helpText.Term = dataStorage.HelpTexts[UnityEngine.Random.Range(0, dataStorage.HelpTexts.Length)];
                }

                _audioManager.PlayBackgroundMusic(null);
            }

            StartCoroutine(LoadProcess());
        }

        private IEnumerator LoadProcess()
        {
            if (_initData.process != null)
            {
                yield return StartCoroutine(_initData.process());
            }
            
            // A fade that ended while the init work ran lets the scene activate at once.
            _loading = _gameManager.LoadScenes(new MultiSceneLoading()
            {
                Scenes = _initData.scenes,
                AllowSceneActivation = _faded
            });
            // On the first transition activation is allowed as soon as the load ends; on later
            // ones the player finishes loading through the tap-to-end button shown by
            // OnEndLoading.
            if (_gameManager.TransitionNumber == 1)
            {
                _loading.endAsyncLoad = EndFade;
            }
            else
            {
                _loading.endAsyncLoad = OnEndLoading;
            }
        }

        protected override void Process()
        {
            _totalTime += Time.deltaTime;
            if (_initData.cutScene)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    EndLoading();
                }

                if (_skipTextTime > 0)
                {
                    // Mathf.Max clamps the countdown to exactly 0, so the equality check below
                    // reliably hides the hint.
                    _skipTextTime = Mathf.Max(_skipTextTime - Time.deltaTime, 0f);
                    if (_skipTextTime == 0)
                    {
                        _tapToSkipText.gameObject.SetActive(false);
                    }
                }
            }
            else if (_loading != null)
            {
                // _loading stays null until the init coroutine has finished, so the slider holds
                // still during that time.
                _slider.value = _loading.Progress;
            }
        }

        public void StartCutScene()
        {
            _slider.gameObject.SetActive(false);
            _helpPanel.SetActive(false);
            _cutSceneManager.StartCutScene();
            _audioManager.PlayBackgroundMusic(_cutSceneManager.BackgroundMusic);

            _gestureDetector.OnGesture.AddListener(OnGesture);

            _textCarousel.transform.localPosition = _cutSceneManager.TextCarouselPosition;
            _textCarousel.Text = _localizationManager.GetTranslation(_cutSceneManager.TextKey);
            _textCarousel.Run();
            // The carousel reaching its end finishes loading just as Escape does.
            _textCarousel.OnEnd += EndLoading;
        }

        private void OnGesture(Gesture gesture)
        {
            if (gesture.type == GestureType.Tap)
            {
                TrySkip();
            }
        }

        public void TrySkip()
        {
            // Taps before the async load completes are ignored; this only shows the hint and does
            // not end the loading.
            if (_loading == null || !_loading.CompleteAsyncLoad) return;
            _tapToSkipText.gameObject.SetActive(true);
            _skipTextTime = _skipTextDuration;
        }

        public void EndLoading()
        {
            if (_end) return;
            _end = true;
            // The fade's completion callback is what allows scene activation.
            _eventManager.TriggerEvent(new StartFade() {onEnd = EndFade});
        }

        private void OnEndLoading()
        {
            _slider.gameObject.SetActive(false);
            // Loading is done but activation is still held; the slider gives way to the tap-to-end
            // button.
            _tapToEndButton.SetActive(true);
        }
        
        private void EndFade()
        {
            _slider.gameObject.SetActive(false);
            _helpPanel.SetActive(false);
            // The scene does not switch until activation is allowed here, or, while the init work
            // still runs, once the loading starts.
            _faded = true;
            if (_loading != null)
            {
                _loading.AllowSceneActivation = true;
            }
        }
    }
}
