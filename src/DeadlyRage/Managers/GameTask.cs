/*
 * Puts a Task, or fixed states, behind IGameTask so callers can poll completion and failure.
 * GameTask forwards each property to its Task; GameTaskDummy reports the given completed and
 * faulted flags, is never canceled and has no Task.
 */
using System;
using System.Threading.Tasks;

namespace TorvaRio.DeadlyRage.Managers
{
	public class GameTask : IGameTask
	{
		private Task _task;
		public GameTask(Task task)
		{
			_task = task;
		}
		public Task Task => _task;
		public bool IsCanceled => _task.IsCanceled;
		public AggregateException Exception => _task.Exception;
		public bool IsCompleted => _task.IsCompleted;
		public bool IsFaulted => _task.IsFaulted;
	}

	public class GameTaskDummy : IGameTask
	{
		private bool _completed;
		private bool _faulted;
		public GameTaskDummy(bool completed, bool faulted)
		{
			_completed = completed;
			_faulted = faulted;
		}
		public Task Task => null;
		public bool IsCanceled => false;
		public AggregateException Exception => null;
		public bool IsCompleted => _completed;
		public bool IsFaulted => _faulted;
	}
}
