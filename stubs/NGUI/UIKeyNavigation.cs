// Stand-in for NGUI: UIKeyNavigation, the neighbours of a control for key navigation (kept, not driven).
using UnityEngine;

public class UIKeyNavigation : MonoBehaviour
{
	public bool startsSelected;
	public GameObject onUp;
	public GameObject onDown;
	public GameObject onLeft;
	public GameObject onRight;
}
