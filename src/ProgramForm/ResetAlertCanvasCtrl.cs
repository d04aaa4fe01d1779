/*
 * Hides its own game object 0.5 seconds after OnClose. The wait runs as a coroutine on this
 * object, so it stops if the object is deactivated first.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TELRIRIX.ProgLink.ProgramForm
{
    public class ResetAlertCanvasCtrl : MonoBehaviour
    {
        public void OnClose()
        {
            StartCoroutine(Coroutine(0.5f, () =>
            {
                gameObject.SetActive(false);
            }));
        }

        private IEnumerator Coroutine(float waitTime, Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action.Invoke();
        }
    }
}
