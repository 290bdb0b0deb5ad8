namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Who may play a level: only LevelData.hero, any opened hero, or no hero at all.
    /// </summary>
    public enum LevelPlayerType
    {
        OneHero,
        AllHeroes,
        NotHero
    }
}
