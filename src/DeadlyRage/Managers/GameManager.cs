/*
 * Drives the registered managers and loads scenes. Load puts itself and the data storage into the
 * context and tracks IManager objects; once the expected number of scenes has loaded,
 * LoadingFinish sets the active scene, initializes new managers in ScriptOrder order and calls
 * their LoadingFinish. Update and LateUpdate then call each manager's process stages, with fixed
 * steps taken from a time accumulator. Scene changes go through LoadScenes, whose coroutine loads
 * requested scenes additively, keeps scenes already open, unloads the rest, and queues at most one
 * request made while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Managers
{
	public class GameManager : MonoBehaviour, IGameManager
	{
		[FormerlySerializedAs("dataStorage")] [SerializeField] private DataStorage _dataStorage;

		[FormerlySerializedAs("scriptOrders")] [SerializeField, HideInInspector] private List<ScriptOrder> _scriptOrders;

		private Context _context;
		private MultiSceneLoading _loadingProgress;
		private MultiSceneLoading _nextLoadingProgress;
		private ObservedList<IManager> _managers;
		private List<IManager> _initManagers;
		/// <summary>
		/// sceneLoaded callbacks still expected before LoadingFinish runs; set to the open scene
		/// count at start and to each request's scene count.
		/// </summary>
		private int _waitSceneNumber;
		/// <summary>
		/// Incremented by each StartLoadScenes; 0 means only the scenes open at start have been
		/// used.
		/// </summary>
		private int _transitionNumber;
		/// <summary>
		/// Unspent time for fixed steps, carried between frames.
		/// </summary>
		private float _accumulator;

		public int TransitionNumber => _transitionNumber;
		public float Accumulator => _accumulator;

		private void Awake()
		{
			Load(Context.Instance);
		}

		public void Load(Context context)
		{
			_context = context;
			context.Add<IGameManager>(this);
			context.Add<DataStorage>(_dataStorage);
			_managers = context.RegisterGameObjectType<IManager>();
			_initManagers = new List<IManager>();
			// Managers removed from the registry stop receiving process calls.
			_managers.OnRemove += (IManager item) =>
			{
				_initManagers.Remove(item);
			};
			SceneManager.sceneLoaded += SceneLoaded;
			// LoadingFinish waits until sceneLoaded has been raised once per scene open now.
			_waitSceneNumber = SceneManager.sceneCount;
		}

		private void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
		{
			_waitSceneNumber--;
			if (_waitSceneNumber == 0)
			{
				LoadingFinish();
			}
		}

		private void LoadingFinish()
		{
			// Before any transition with several scenes open, the scene at index 1 becomes active;
			// after a transition the first requested scene does.
			if (_transitionNumber == 0 && !IsFirstScene())
			{
				SceneManager.SetActiveScene(SceneManager.GetSceneAt(1));
			}
			else if (_loadingProgress != null)
			{
				SceneManager.SetActiveScene(SceneManager.GetSceneByName(_loadingProgress.Scenes[0]));
			}
			for (int i = 0; i < _managers.Count; i++)
			{
				IManager manager = _managers[i];
				if (!_initManagers.Contains(manager))
				{
					_initManagers.Add(manager);
				}
			}
			// Types without a ScriptOrder entry get 0. List.Sort is not stable, so managers with
			// equal order have no fixed relative order.
			_initManagers.Sort((IManager f, IManager s) =>
			{
				return GetScriptOrder(f.GetType()).CompareTo(GetScriptOrder(s.GetType()));
			});
			for (int i = 0; i < _initManagers.Count; i++)
			{
				IManager manager = _initManagers[i];
				// A manager throwing in Init or LoadingFinish is logged and dropped from the
				// process list, with i-- keeping the next one from being skipped; it stays
				// registered, so the next LoadingFinish adds it back and tries again.
				try
				{
					if (!manager.IsInit)
					{
						manager.Init(_context);
					}
					manager.LoadingFinish(_context);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					_initManagers.RemoveAt(i--);
				}
			}
		}

		/// <summary>
		/// StartProcess for all, then zero or more fixed steps (FixedProcess on all before
		/// LateFixedProcess on any), then Process. With fixedDeltaTime 0.02 and an accumulator of
		/// 0.045, two steps run and 0.005 carries over.
		/// </summary>
		public void Update()
		{
			float deltaTime = Time.deltaTime;
			float fixedDeltaTime = Time.fixedDeltaTime;
			_accumulator += deltaTime;

			foreach (IManager item in _initManagers)
			{
				item.StartProcess();
			}
			while (_accumulator >= fixedDeltaTime)
			{
				foreach (IManager item in _initManagers)
				{
					item.FixedProcess();
				}
				foreach (IManager item in _initManagers)
				{
					item.LateFixedProcess();
				}
				_accumulator -= fixedDeltaTime;
			}
			foreach (IManager item in _initManagers)
			{
				item.Process();
			}
		}

		private void LateUpdate()
		{
			for (int i = 0; i < _initManagers.Count; i++)
			{
				IManager manager = _initManagers[i];
				manager.LateProcess();
			}
		}

		private bool IsFirstScene()
		{
			return SceneManager.sceneCount == 1;
		}

		/// <summary>
		/// The background is the cut scene when one is named, else the current location's back
		/// scene; the loading data lists MainMenu and the location back scene.
		/// </summary>
		public void LoadMainMenu(MainMenuInitData data)
		{
			_context.Set(data);
			ILevelManager levelManager = _context.Get<ILevelManager>();
			bool isCutScene = !string.IsNullOrEmpty(data.LoadCutScene);
			string backgroundSceneName = isCutScene ? data.LoadCutScene : levelManager.GetCurrentLocationBack();
			LoadingInitData loadingData = new LoadingInitData()
			{
				cutScene = isCutScene,
				scenes = new string[] { "MainMenu", levelManager.GetCurrentLocationBack() },
				process = data.LoadProcess
			};

			StartLoadScenes(loadingData, backgroundSceneName);
		}
		/// <summary>
		/// As LoadMainMenu, but the loading data lists Combat with the level's logic and graphics
		/// scenes.
		/// </summary>
		public void LoadLevel(CombatInitData data)
		{
			_context.Set(data);
			LevelData level = data.Level;
			ILevelManager levelManager = _context.Get<ILevelManager>();
			string backgroundSceneName = level.Cutscene ? level.cutsceneName : levelManager.GetCurrentLocationBack();
			LoadingInitData loadingData = new LoadingInitData()
			{
				cutScene = level.Cutscene,
				scenes = new string[] { "Combat", level.logicScene, level.graphicsScene }
			};

			StartLoadScenes(loadingData, backgroundSceneName);
		}
		/// <summary>
		/// Loads LoadingScene and the background scene non-async and stores the loading data in the
		/// context; the scenes listed in that data are not loaded here. Auto-clear listeners are
		/// cleared afterwards.
		/// </summary>
		private void StartLoadScenes(LoadingInitData data, string backgroundSceneName)
		{
			_transitionNumber++;
			_context.Set(data);
			LoadScenes(new MultiSceneLoading()
			{
				@async = false,
				AllowSceneActivation = true,
				Scenes = new string[] { "LoadingScene",
					backgroundSceneName
				}
			});

			IEventManager eventManager = _context.Get<IEventManager>();
			eventManager.ClearListeners();
		}

		/// <summary>
		/// Returns the same object so the caller can follow progress and set AllowSceneActivation.
		/// While loading runs, the request waits in a single slot that a later request overwrites.
		/// </summary>
		public MultiSceneLoading LoadScenes(MultiSceneLoading loading)
		{
			if (_loadingProgress != null)
			{
				_nextLoadingProgress = loading;
			}
			else
			{
				_loadingProgress = loading;
				StartCoroutine(LoadingScenes());
			}

			return loading;
		}
		/// <summary>
		/// Each loop iteration serves one request. Open scenes past index 0 count as old; a
		/// requested scene already open is kept and counted as loaded, the rest load additively.
		/// Async requests load to 0.9 without activating, then wait for AllowSceneActivation; the
		/// rest load at once. Remaining old scenes are then deactivated and unloaded.
		/// </summary>
		private IEnumerator LoadingScenes()
		{
			while (_loadingProgress != null)
			{
				_waitSceneNumber = _loadingProgress.Scenes.Length;
				int sceneCount = SceneManager.sceneCount;
				Scene[] oldScenes = new Scene[sceneCount - 1];
				for (int i = 1; i < sceneCount; i++)
				{
					oldScenes[i - 1] = SceneManager.GetSceneAt(i);
				}
				AsyncOperation[] loadings = new AsyncOperation[_loadingProgress.Scenes.Length];
				if (_loadingProgress.async)
				{
					for (int i = 0; i < _loadingProgress.Scenes.Length; i++)
					{
						yield return null;
						int index = IndexOfScene(oldScenes, _loadingProgress.Scenes[i]);
						if (index != -1)
						{
							oldScenes[index] = default;
							_waitSceneNumber -= 1;
						}
						else
						{
							loadings[i] = SceneManager.LoadSceneAsync(_loadingProgress.Scenes[i], LoadSceneMode.Additive);
							loadings[i].allowSceneActivation = false;
							// Unity holds async progress at 0.9 while activation is off. With 3
							// scenes and scene 1 at 0.45, progress is (1 + 0.45) / 3 ≈ 0.48.
							while (loadings[i].progress < 0.9f)
							{
								_loadingProgress.progress = (i + loadings[i].progress) / _loadingProgress.Scenes.Length;
								yield return null;
							}
						}
					}
				}
				_loadingProgress.completeAsyncLoad = true;
				_loadingProgress.endAsyncLoad?.Invoke();
				while (!_loadingProgress.AllowSceneActivation)
				{
					yield return null;
				}
				// The main camera found here belongs to the scenes open before this load.
				GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
				if (camera != null)
				{
					AudioListener listener = camera.GetComponent<AudioListener>();
					if (listener != null)
					{
						listener.enabled = false;
					}
				}

				if (_loadingProgress.async)
				{
					// Time is frozen while held scenes activate and then set to 1, whatever it was
					// before.
					Time.timeScale = 0f;
					for (int i = 0; i < loadings.Length; i++)
					{
						if (loadings[i] == null)
						{
							continue;
						}
						loadings[i].allowSceneActivation = true;
						while (!loadings[i].isDone)
						{
							yield return null;
						}
					}
					Time.timeScale = 1f;
				}
				else
				{
					for (int i = 0; i < _loadingProgress.Scenes.Length; i++)
					{
						int index = IndexOfScene(oldScenes, _loadingProgress.Scenes[i]);
						if (index != -1)
						{
							oldScenes[index] = default;
							_waitSceneNumber -= 1;
						}
						else
						{
							SceneManager.LoadScene(_loadingProgress.Scenes[i], LoadSceneMode.Additive);
						}
					}
					yield return new WaitForEndOfFrame();
				}

				// All old scenes are deactivated before any is unloaded, one at a time; default
				// entries mark scenes that were kept.
				for (int i = 0; i < oldScenes.Length; i++)
				{
					if (oldScenes[i] == default)
					{
						continue;
					}
					foreach (GameObject item in oldScenes[i].GetRootGameObjects())
					{
						item.SetActive(false);
					}
				}

				for (int i = 0; i < oldScenes.Length; i++)
				{
					if (oldScenes[i] == default)
					{
						continue;
					}
					AsyncOperation unloading = SceneManager.UnloadSceneAsync(oldScenes[i]);
					while (!unloading.isDone)
					{
						yield return null;
					}
				}

				// Takes the request queued meanwhile; null ends the loop.
				_loadingProgress = _nextLoadingProgress;
				_nextLoadingProgress = null;
			}
		}
		private int IndexOfScene(Scene[] scenes, string sceneName)
		{
			for (int i = 0; i < scenes.Length; i++)
			{
				if (scenes[i].name == sceneName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Matches on the short type name; 0 when the type is not listed.
		/// </summary>
		private int GetScriptOrder(Type type)
		{
			for (int i = 0; i < _scriptOrders.Count; i++)
			{
				ScriptOrder scriptOrder = _scriptOrders[i];
				if (scriptOrder.scriptType == type.Name)
				{
					return scriptOrder.order;
				}
			}
			return 0;
		}

		[ContextMenu("UpdateScriptOrders")]
		private void UpdateScriptOrders()
		{
		}
	}
}
