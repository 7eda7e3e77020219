/// <summary>
/// The unit of pageDefence's monster pool: placed monsters and the demon lord, set up by
/// Room.CreateMonster. Everything it does is Unit's.
/// </summary>
public class Monster : Unit
{
}
