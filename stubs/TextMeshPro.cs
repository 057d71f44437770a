// Stand-in for TextMeshPro (TMPro): only the text the game's scripts set, not the library.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
    }
}
