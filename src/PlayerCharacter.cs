/// <summary>
/// Player character identifiers valued zero through four, with random_ at three.
/// </summary>
public enum PlayerCharacter
{
    basicCharacter_,
    jumpingCharacter_,
    quickCharacter_,
    random_,
    weakling_
}
