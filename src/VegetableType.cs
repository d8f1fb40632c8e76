/// <summary>
/// Flag set true only on the vegetable the player must find.
/// </summary>
public class VegetableType : UnityEngine.MonoBehaviour
{
    public bool isGoodPosition;
}
