// Stand-in for NGUI: UIPlayAnimation, which marks an object whose Animation a button plays.
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
}
