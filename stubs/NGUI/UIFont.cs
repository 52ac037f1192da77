// Stand-in for NGUI's UIFont: a bitmap font asset a label refers to; nothing is drawn.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
