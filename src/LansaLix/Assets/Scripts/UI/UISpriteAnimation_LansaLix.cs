/*
 * MonoBehaviour whose Start and Update bodies are both empty.
 */
using UnityEngine;

public class UISpriteAnimation_LansaLix : MonoBehaviour
{
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
