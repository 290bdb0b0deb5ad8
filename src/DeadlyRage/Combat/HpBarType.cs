namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// The extra hp bar a person is shown with.
    /// </summary>
    public enum HpBarType
    {
        Boss,
        Pet
    }
}
