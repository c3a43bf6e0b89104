// Stand-in for NGUI's UIPanel: the object that widgets below it are drawn by; it draws nothing, so
// it is only the parent the widgets bind to (UIWidget.ParentHasChanged).
using UnityEngine;

public class UIPanel : MonoBehaviour { }
