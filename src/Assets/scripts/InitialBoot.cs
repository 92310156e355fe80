/*
 * Plays the boot transition: it shows the logo, fades a fader mesh to black over 0.3 seconds,
 * swaps the logo for the loading screen, fades back to clear over 0.3 seconds, then loads the
 * FrontEnd scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InitialBoot : MonoBehaviour
{
	[SerializeField] private GameObject _loadScreenRoot;
	[SerializeField] private GameObject _lansaLixLogo;

	[SerializeField] private MeshRenderer _faderMeshRenderer;

	private readonly Color _invisibleColor = new Color( 0f, 0f, 0f, 0f );

	private void Awake()
	{
		_lansaLixLogo.gameObject.SetActive(true);
		_loadScreenRoot.gameObject.SetActive(false);
		_faderMeshRenderer.material.SetColor( "_AlphaColor", _invisibleColor );
	}

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		float fadeEndTime = Time.time + 0.3f;
		while( Time.time < fadeEndTime )
		{
			// t runs from 0 to 1 over the fade; with 0.15 seconds left it is 1 - 0.15/0.3 = 0.5,
			// half black.
			float t = 1.0f - ((fadeEndTime - Time.time) / 0.3f );
			_faderMeshRenderer.material.SetColor( "_AlphaColor", Color.Lerp( _invisibleColor, Color.black, t ) );
			// Yielding a plain value resumes the loop on the next frame.
			yield return false;
		}
		_faderMeshRenderer.material.SetColor( "_AlphaColor", Color.black );

		// Logo toggle
		_lansaLixLogo.gameObject.SetActive(false);
		_loadScreenRoot.gameObject.SetActive(true);

		// Release the fader
		fadeEndTime = Time.time + 0.3f;
		while( Time.time < fadeEndTime )
		{
			float t = 1.0f - ((fadeEndTime - Time.time) / 0.3f );
			_faderMeshRenderer.material.SetColor( "_AlphaColor", Color.Lerp( Color.black, _invisibleColor, t ) );
			yield return false;
		}
		// Turned off once clear so it no longer draws.
		_faderMeshRenderer.gameObject.SetActive(false);

		Application.LoadLevel( "FrontEnd" );
	}
}
