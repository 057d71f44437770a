// Stand-in for NGUI's UISprite: the colour and right anchor the game's scripts use, not the library.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public class AnchorPoint
    {
        public int absolute;
    }

    public Color color = Color.white;

    public AnchorPoint rightAnchor { get; } = new AnchorPoint();
}
