// Stand-in for the ruby-text add-on of the TextMesh Pro kit (global namespace). Ruby markup
// <r=reading>base</r> is expanded into the base text followed by its reading in brackets.
using System.Text.RegularExpressions;
using UnityEngine;

public class TextMeshProRuby : MonoBehaviour
{
    [SerializeField] private string m_Text = "";

    public string Text
    {
        get => m_Text;
        set => m_Text = value;
    }
}

public static class TMProRubyUtil
{
    private static readonly Regex Ruby = new Regex("<r=([^>]*)>(.*?)</r>");

    public static string GetExpandText(string text) => Ruby.Replace(text ?? "", "$2($1)");
}
