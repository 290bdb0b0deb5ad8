/*
 * Chooses whether removal targets one person by id or the persons with a tag.
 */
namespace TorvaRio.DeadlyRage.Triggers
{
    public enum RemovePersonTargetType
    {
        PersonById,
        PersonsByTag
    }    
}
