/*
 * Pauses the game for as long as this object exists: Start raises the canvas found by the name
 * CameraRotateCanvas to sorting order 22 and sets timeScale to 0, and OnDestroy restores the saved
 * order and sets timeScale to 1.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    public class CanvasPauseCtrl : MonoBehaviour
    {
        /// <summary>
        /// Stays -1 when no CameraRotateCanvas is found, and then OnDestroy skips the restore.
        /// </summary>
        int backupSortingOrder = -1;
        GameObject objCameraRotateCanvas;

        void Start()
        {
            objCameraRotateCanvas = GameObject.Find("CameraRotateCanvas");
            if (objCameraRotateCanvas)
            {
                backupSortingOrder = objCameraRotateCanvas.GetComponent<Canvas>().sortingOrder;
                objCameraRotateCanvas.GetComponent<Canvas>().sortingOrder = 22;
            }

            Time.timeScale = 0;
        }

        void OnDestroy()
        {
            if (objCameraRotateCanvas)
            {
                objCameraRotateCanvas.GetComponent<Canvas>().sortingOrder = backupSortingOrder;
            }

            Time.timeScale = 1;
        }
    }
}
