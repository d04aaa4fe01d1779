/*
 * Spins its object one degree around each axis every frame.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Collect
{
	public class PoisonCtrl : MonoBehaviour
	{
		private void Start()
		{
		}

		void Update()
		{
			transform.Rotate(Vector3.one);
		}
	}
}
