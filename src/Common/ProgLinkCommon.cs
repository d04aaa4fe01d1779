/*
 * Static helpers that clear all children of a GameObject and strip CR and LF from text.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    public class ProgLinkCommon : MonoBehaviour
    {
        static public void DestroyChildren(GameObject parent)
        {
            // Runs from the last child down, because SetParent(null) removes each child from the
            // list at once; counting upward would skip children.
            for (int i = parent.transform.childCount - 1; 0 <= i; i--) {
                Transform child = parent.transform.GetChild(i);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }

        static public string RemoveNewLine(string text)
        {
            return text.Replace("\r", "").Replace("\n", "");
        }
    }
}
