/// <summary>
/// How an item is used; UserInput fires only Shootable ones on tap.
/// </summary>
public enum WeaponType
{
    Droppable,
    Swingable,
    Shootable
}
