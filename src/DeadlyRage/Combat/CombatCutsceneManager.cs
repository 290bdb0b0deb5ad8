using System;

namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Runs the cut-scenes that the level's trigger trees start: takes control from the player while
    /// one runs, hands the dialogue lines to the HUD, and answers the end of a line and a skip of the
    /// cut-scene with the messages (TriggerEvent) the trees wait for. An empty message sends none.
    /// </summary>
    public class CombatCutsceneManager : Manager<ICombatCutsceneManager>, ICombatCutsceneManager
    {
        private IPlayerController _playerController;
        private IEventManager _eventManager;
        private bool _cutscene;
        private string _skipMsg;
        private string _dialogSkipMsg;

        public event Action<DialogData> OnDialog;
        public event Action OnSkipDialog;
        public event Action OnTrySkipCutscene;

        protected override void OnInit(Context context)
        {
            _playerController = context.Get<IPlayerController>();
            _eventManager = context.Get<IEventManager>();
        }

        public void StartCutscene(string skipMsg)
        {
            _cutscene = true;
            _skipMsg = skipMsg;
            _playerController.SetCutScene(true);
            _eventManager.TriggerEvent(new StartCutscene());
        }

        public void EndCutscene()
        {
            _cutscene = false;
            _playerController.SetCutScene(false);
            _eventManager.TriggerEvent(new EndCutscene());
        }

        public void Dialog(DialogData data)
        {
            _dialogSkipMsg = data.skipMsg;
            OnDialog?.Invoke(data);
        }

        /// <summary>
        /// Called by the HUD when the line ends, on its time or skipped.
        /// </summary>
        public void DialogEnd()
        {
            string msg = _dialogSkipMsg;
            _dialogSkipMsg = null;
            SendMsg(msg);
        }

        public void SkipDialog()
        {
            OnSkipDialog?.Invoke();
        }

        public void SkipCutscene()
        {
            if (!_cutscene)
            {
                return;
            }
            OnTrySkipCutscene?.Invoke();
            SendMsg(_skipMsg);
        }

        private void SendMsg(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                _eventManager.TriggerEvent(new TriggerEvent { msg = msg });
            }
        }
    }
}
