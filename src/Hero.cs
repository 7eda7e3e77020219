/// <summary>
/// The unit of the "HeroUnit" prefab that pageDefence.CreateHero clones for each invading hero.
/// Everything it does is Unit's, which tells heroes apart by their unit table row (isHero).
/// </summary>
public class Hero : Unit
{
}
