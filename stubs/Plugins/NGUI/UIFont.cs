// Stands in for NGUI's UIFont: a font asset; nothing is rendered.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
