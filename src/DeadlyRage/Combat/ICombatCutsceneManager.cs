using System;

namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Cut-scenes inside a fight: takes control from the player while one runs, shows dialogue
    /// lines and handles the player's requests to skip them.
    /// </summary>
    public interface ICombatCutsceneManager
    {
        event Action<DialogData> OnDialog;
        event Action OnSkipDialog;
        event Action OnTrySkipCutscene;

        void StartCutscene(string skipMsg);
        void EndCutscene();
        void Dialog(DialogData data);
        void DialogEnd();
        void SkipDialog();
        void SkipCutscene();
    }
}
