/*
 * Window that opens a given web address with Application.OpenURL when asked, and takes the
 * start-up manager from the context while it is initialised.
 */
using UnityEngine;

namespace TorvaRio.DeadlyRage.UI
{
    public class AboutWindow : WindowController
    {
        private const int GodModeCountMax = 5;

        private int _godModeCount;
        private IStartUpManager _startUpManager;

        protected override void OnInit(Context context)
        {
            _startUpManager = context.Get<IStartUpManager>();
        }

        public void OnGodMode()
        {

        }
        public void OpenWWW(string address)
        {
            Application.OpenURL(address);
        }
    }
}
