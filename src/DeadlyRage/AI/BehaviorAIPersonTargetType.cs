namespace TorvaRio.DeadlyRage.AI
{
    /// <summary>
    /// Which person an AI check looks at: the fighter itself, its current target, or a person by id.
    /// </summary>
    public enum BehaviorAIPersonTargetType
    {
        Self,
        Target,
        Person
    }
}
