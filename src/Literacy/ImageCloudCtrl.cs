/*
 * Moves a cloud image steadily to the right and wraps it back to the left, with a tint chosen by
 * the current stage. Start picks a random speed and a color from StageIdManager.NowStageId. Update
 * then moves the RectTransform by that speed every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Literacy
{
	public class ImageCloudCtrl : MonoBehaviour
	{
		//------------------------------------------------------------
		//
		// データ
		//
		//------------------------------------------------------------
		#region データ
		private float speed;
		#endregion

		//------------------------------------------------------------
		//
		// メソッド
		//
		//------------------------------------------------------------
		#region メソッド
		//------------------------------------------------------------
		//
		// Start
		//
		//------------------------------------------------------------
		private void Start()
		{
			// スピード設定
			speed = Random.value * 0.02f + 0.001f;

			// Stage_1_4 gives white at a quarter opacity, Stage_2_4 gives gray, and any other
			// stage gives plain white.
			switch (StageIdManager.NowStageId)
			{
				case StageIdManager.StageIdEnum.Stage_1_4:
					Color tempColor = Color.white;
					tempColor.a = 0.25f;
					GetComponent<Image>().color = tempColor;
					break;
				case StageIdManager.StageIdEnum.Stage_2_4:
					GetComponent<Image>().color = Color.gray;
					break;
				default:
					GetComponent<Image>().color = Color.white;
					break;
			}
		}
		//------------------------------------------------------------
		//
		// Update
		//
		//------------------------------------------------------------
		private void Update()
		{
			// 移動
			Vector3 pos = GetComponent<RectTransform>().position;
			// The step is a fixed amount per frame, not scaled by time. Since Random.value lies in
			// [0,1], the speed is between 0.001 and 0.021.
			pos.x += speed;
			GetComponent<RectTransform>().position = pos;

			// 端に行ったら、位置のリセット
			if (16 <= GetComponent<RectTransform>().position.x)
			{
				// Position is in world space. Once x reaches 16 it jumps to -16, and y and z stay
				// as they were.
				pos.x = -16;
				GetComponent<RectTransform>().position = pos;
			}
		}
		#endregion
	}
}
