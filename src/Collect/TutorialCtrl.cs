/*
 * Component whose Start and Update are empty, so attaching it adds no behavior.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Collect
{
    public class TutorialCtrl : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
