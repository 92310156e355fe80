// Stand-in for Parse: ParseInitializeBehaviour, the scene component holding the application keys. The store is
// local (see ParseObject), so there is no server to connect to.
using UnityEngine;

namespace Parse
{
	public class ParseInitializeBehaviour : MonoBehaviour
	{
		public string applicationID;
		public string dotnetKey;

		public virtual void Awake()
		{
		}
	}
}
