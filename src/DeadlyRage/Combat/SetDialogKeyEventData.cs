namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// A value for the placeholder key in dialogue texts, e.g. "wave".
    /// </summary>
    public struct SetDialogKeyEventData
    {
        public string key;
        public string value;
    }
}
