/*
 * Sets the top panel's header text, which of the gold, soul stone, medal, skull and heart counters
 * it shows, and the back button's role.
 */
namespace TorvaRio.DeadlyRage.UI
{
    public struct ChangeTopPanelInformation
    {
        public string header;
        public bool gold;
        public bool soulStone;
        public bool medal;
        public bool skull;
        public bool heart;
        public BackButtonType backButtonType;
    }
}
