/*
 * Base class for MonoBehaviour managers registered in the shared Context. Awake calls Load, which
 * records the type name, runs OnLoad and registers the object both as an IManager and as T.
 * OnDestroy undoes this through Unload. The IManager process calls are forwarded to protected
 * virtual hooks that subclasses override.
 */
using UnityEngine;

namespace TorvaRio
{
	public abstract class Manager<T> : MonoBehaviour, IManager where T : class
	{
		protected bool init;
		
		protected string typeName;

		public bool IsInit => init;
		
		private void Awake()
		{
			Load(Context.Instance);
		}

		public void Load(Context context)
		{
			typeName = typeof(T).Name;
			OnLoad(context);
			context.AddGameObject<IManager>(this);
			context.Set(this as T);
		}

		public void Init(Context context)
		{
			// Runs OnInit only once; after init is set, repeated Init calls do nothing.
			if (!init)
			{
				OnInit(context);
				init = true;
			}
		}

		public void LoadingFinish(Context context)
		{
			OnLoadingFinish(context);
		}

		void IManager.StartProcess()
		{
			StartProcess();
		}

		void IManager.FixedProcess()
		{
			FixedProcess();
		}

		void IManager.LateFixedProcess()
		{
			LateFixedProcess();
		}

		void IManager.Process()
		{
			Process();
		}

		void IManager.LateProcess()
		{
			LateProcess();
		}

		private void OnDestroy()
		{
			Unload(Context.Instance);
		}

		public void Unload(Context context)
		{
			// A null context is ignored; otherwise the registrations are removed before OnUnload
			// runs.
			if(context == null)return;
			context.RemoveGameObject<IManager>(this);
			context.Remove(this as T);
			OnUnload(context);
		}

		
		protected virtual void OnLoad(Context context)
		{
		}
		
		protected virtual void OnInit(Context context)
		{
		}
		
		protected virtual void OnLoadingFinish(Context context)
		{
		}

		protected virtual void StartProcess()
		{
		}
        
		protected virtual void FixedProcess()
		{
		}

		protected virtual void LateFixedProcess()
		{
		}

		protected virtual void Process()
		{
		}

		protected virtual void LateProcess()
		{
		}

		protected virtual void OnUnload(Context context)
		{
		}
	}
}
