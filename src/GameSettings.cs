/*
 * Holds static scene names and parses number pairs from strings.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class GameSettings : MonoBehaviour {
    public static string Intro { get; set; } = "c1i1";
    public static string Game { get; set; } = "cap1game1";

    /// <summary>
    /// Returns the first two digit runs as integers: cap1game1 gives [1, 1], and fewer than two
    /// runs throws.
    /// </summary>
    public static int[] GetIntsFromString(string value) {
        MatchCollection matches = Regex.Matches(value, @"\d+");
        int type = int.Parse(matches[0].Value);
        int index = int.Parse(matches[1].Value);
        return new int[] { type, index };
    }
}
