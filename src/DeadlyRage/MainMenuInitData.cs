/*
 * Carries the options given to the main menu: whether to load the map, which level to focus on, a
 * cut-scene name and a delegate that creates a loading coroutine; each property only gets or sets
 * its serialized backing field.
 */
using System;
using UnityEngine;

namespace TorvaRio.DeadlyRage
{


	[Serializable]
	public class MainMenuInitData
	{

		public bool LoadMap
		{
			get
			{
				return loadMap;
			}
			set
			{
				loadMap = value;
			}
		}

		public LevelData MapFocusOnLevel
		{
			get
			{
				return mapFocusOnLevel;
			}
			set
			{
				mapFocusOnLevel = value;
			}
		}
		public string LoadCutScene
		{
			get
			{
				return loadCutScene;
			}
			set
			{
				loadCutScene = value;
			}
		}
		public Func<System.Collections.IEnumerator> LoadProcess
		{
			get
			{
				return loadProcess;
			}
			set
			{
				loadProcess = value;
			}
		}

		[SerializeField]
		private bool loadMap;
		[SerializeField]
		private LevelData mapFocusOnLevel;
		[SerializeField]
		private string loadCutScene;
		[SerializeField]
		private Func<System.Collections.IEnumerator> loadProcess;
	}
}
