// Stand-in for NGUI: UIScrollView (only its enabled flag is used).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
