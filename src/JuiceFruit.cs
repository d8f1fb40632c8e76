/*
 * Tags a fruit object with its JuiceFruitType, which FruitJuiceGame reads to pick blend colors.
 */
using UnityEngine;

public class JuiceFruit : MonoBehaviour
{
    public JuiceFruitType type;
}
