// Stand-in for NGUI's UIAtlas: the sprite sheet a UISprite names its sprite in; art is missing, so
// an atlas is only its object and name.
using UnityEngine;

public class UIAtlas : MonoBehaviour { }
