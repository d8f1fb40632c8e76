/// <summary>
/// The fruit kinds of FruitJuiceGame: what each fruit is and which pairs mix to which juice colour.
/// </summary>
public enum JuiceFruitType
{
    APPLE,
    ORANGE,
    GRAPE
}
