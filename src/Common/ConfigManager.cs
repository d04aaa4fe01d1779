/*
 * Keeps game-wide settings in static fields that any code can read or change; Init sets only
 * IsNewGame back to true and leaves the rest untouched.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Common
{
    public class ConfigManager : MonoBehaviour
    {
        static public bool IsNewGame = true;
        static public Color ColorHighlight = Color.white;

        static public int limitPassLine = 7;

        static public int DateTOS = 20250716;
        static public int PlayerID = -1;

        static public void Init()
        {
            IsNewGame = true;
        }
    }
}
