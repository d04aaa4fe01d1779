/*
 * Controls three CatType characters in the Collect scenes. On Start it fills a table of balloon
 * texts, then places or hides the characters for the current stage. Every frame Update moves their
 * screen-space UI labels and small markers to follow 3D anchor points seen through Camera.main.
 * The Show*Balloon methods add one speech balloon per character under its label. The balloon text
 * is looked up from the current stage, and showing it hides that character's marker. The table
 * must be filled in Start before any balloon is requested, or GetCatComment returns null.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Collect
{
	public class CatsCtrl : MonoBehaviour
	{
		// Private Members
		// [猫種][ステージの種類][コメントの順番]
		string[,,] catComment = new string[3, 4, 4];
		enum CatType
		{
			/// <summary>
			/// None = -1 makes the other values 0, 1 and 2, so a cast of CatType works directly as
			/// the first index of catComment.
			/// </summary>
			None = -1,
			Ohagi,
			Daihuku,
			Manzyuu,
		}
		// Public Members
		public GameObject objOhagi;
		public GameObject objDaihuku;
		public GameObject objManzyuu;
		public Transform transformOhagiAnchor;
		public Transform transformDaihukuAnchor;
		public Transform transformManzyuuAnchor;
		public GameObject prefabBalloon;
		[SerializeField] private GameObject prefabCombineManzyuuBalloon;
		public RectTransform transOhagi;
		public RectTransform transDaihuku;
		public RectTransform transManzyuu;
		[SerializeField] private RectTransform transMiniOhagi;
		[SerializeField] private RectTransform transMiniDaihuku;
		[SerializeField] private RectTransform transMiniManzyuu;
		public Renderer hideBucket;
		public Renderer hideSao;
		public Renderer hideHook;

		/// <summary>
		/// One-shot latch for ForceShowManzyuuBalloon; once set it stays set for the life of this
		/// component.
		/// </summary>
		private bool isForceShowManzyuuBalloon = false;

		// Private
		private void Start()
		{
			catComment[0, 0, 0] = "<r=お>落</r>ちたら<r=たいへん>大変</r>…\nたかーく<r=と>飛</r>び<r=あ>上</r>がるのよ！";
			catComment[0, 0, 1] = "ふしぎの<r=み>実</r><sprite name=\"CatWordSprite_ふしぎの実\">って\n<r=た>食</r>べられるのよ！";
			catComment[0, 0, 2] = "クモノスにいたら\nこうげきのチャンスよ！";
			catComment[0, 0, 3] = "";
			catComment[0, 1, 0] = "もしコトノハ<sprite name=\"CatWordSprite_コトノハもし\">を\n<r=つか>使</r>うのよ！";
			catComment[0, 1, 1] = "プログラムが<r=お>終</r>わっても\nまた<sprite name=\"CatWordSprite_再生ボタン\">ボタンをおせば\n<r=まえ>前</r>の<r=つづ>続</r>きから<r=お>置</r>けるわ！";
			catComment[0, 1, 2] = "ジャンケン<r=ご>後</r>に\nペンギンが<r=あか>赤</r>くなるかも！";
			catComment[0, 1, 3] = "";
			catComment[0, 2, 0] = "くりかえしコトノハ<sprite name=\"CatWordSprite_コトノハ繰り返し\">を\n<r=つか>使</r>うわよ！";
			catComment[0, 2, 1] = "くりかえしコトノハ<sprite name=\"CatWordSprite_コトノハ繰り返し\">って\nすごく<r=べんり>便利</r>よ！";
			catComment[0, 2, 2] = "「<r=こうどう>行動</r>を<r=き>決</r>める<sprite name=\"CatWordSprite_コトノハ逐次\">」で\nカードパネルが<r=で>出</r>るよ！";
			catComment[0, 2, 3] = "";
			catComment[0, 3, 0] = "イットは\nコトノハどおりに<r=うご>動</r>くんだっ";
			catComment[0, 3, 1] = "";
			catComment[0, 3, 2] = "";
			catComment[0, 3, 3] = "";
			catComment[1, 0, 0] = "まとまりコトノハ<sprite name=\"CatWordSprite_コトノハまとまり\">は\n<r=い>入</r>れ<r=もの>物</r><sprite name=\"CatWordSprite_ブロックまとまり\">になるよ！<r=こ>木</r>の<r=は>葉</r>\nコトノハ<sprite name=\"CatWordSprite_コトノハ逐次\">を<r=なか>中</r>に<r=い>入</r>れてね";
			catComment[1, 0, 1] = "ふしぎの<r=み>実</r><sprite name=\"CatWordSprite_ふしぎの実\">を\n<r=わ>割</r>りすぎたら\n<sprite name=\"CatWordSprite_停止ボタン\">ボタンで<r=もとどお>元通</r>りだよ！";
			catComment[1, 0, 2] = "<r=いわ>岩</r>の<r=うし>後</r>ろにかくれたら\n<r=で>出</r>てくるまで<r=ま>待</r>とうね！";
			catComment[1, 0, 3] = "";
			catComment[1, 1, 0] = "ドクの<r=み>実</r><sprite name=\"CatWordSprite_ドクの実\">を<r=お>落</r>とす\nバイキンの<r=ばしょ>場所</r>は\n<r=まいかい>毎回</r>ちがうよ！";
			catComment[1, 1, 1] = "もしコトノハ<sprite name=\"CatWordSprite_ブロックもし\">の<r=なか>中</r>に\n<r=べつ>別</r>の<sprite name=\"CatWordSprite_ブロックもし\">を<r=なら>並</r>べられるよ！";
			catComment[1, 1, 2] = "ヘルメット<sprite name=\"CatWordSprite_メットボタン\">や\nハンマー<sprite name=\"CatWordSprite_ハンマーボタン\">はすぐおそう！";
			catComment[1, 1, 3] = "";
			catComment[1, 2, 0] = "１<r=かい>回</r>「たたかう」だけじゃ\nバイキンをたおせないよ！";
			catComment[1, 2, 1] = "ふしぎの<r=み>実</r><sprite name=\"CatWordSprite_ふしぎの実\">に<r=か>書</r>かれた\n<r=かず>数</r>だけみがいて\nきれいにしよう！";
			catComment[1, 2, 2] = "もしコトノハ<sprite name=\"CatWordSprite_ブロックもし\">の<r=じょうけん>条件</r>に\n<r=あ>合</r>わせてカードを<r=えら>選</r>ぼう！";
			catComment[1, 2, 3] = "";
			catComment[1, 3, 0] = "<r=す>好</r>きな<r=みち>道</r>をえらんで\nゴールを<r=めざ>目指</r>してね～";
			catComment[1, 3, 1] = "";
			catComment[1, 3, 2] = "";
			catComment[1, 3, 3] = "";
			catComment[2, 0, 0] = "しゃがむと\nふしぎの<r=み>実</r><sprite name=\"CatWordSprite_ふしぎの実\">がつかめるぜっ！";
			catComment[2, 0, 1] = "<r=かんばん>看板</r>と<r=おな>同</r>じ\nふしぎの<r=み>実</r><sprite name=\"CatWordSprite_ふしぎの実\">を<r=じゅんび>準備</r>だっ！";
			catComment[2, 0, 2] = "<sprite name=\"CatWordSprite_観察ボタン\">でクモの\n<r=こうどう>行動</r>パターンを<r=かんさつ>観察</r>だっ！";
			catComment[2, 0, 3] = "";
			catComment[2, 1, 0] = "ドクの<r=み>実</r><sprite name=\"CatWordSprite_ドクの実\">を<r=ひろ>拾</r>うと\nゲームオーバーだぞ！";
			catComment[2, 1, 1] = "<r=つか>使</r>わないふしぎの<r=み>実</r><sprite name=\"CatWordSprite_ふしぎの実\">なら\n<r=た>食</r>べていいぞ！";
			catComment[2, 1, 2] = "<sprite name=\"CatWordSprite_観察ボタン\">でペンギンの\n<r=うご>動</r>きを<r=かんさつ>観察</r>だなっ！";
			catComment[2, 1, 3] = "";
			catComment[2, 2, 0] = "ドクの<r=み>実</r><sprite name=\"CatWordSprite_ドクの実\">を<r=おと>落</r>とす\nバイキンがいるぞっ！";
			catComment[2, 2, 1] = "よごれたふしぎの<r=み>実</r><sprite name=\"CatWordSprite_ふしぎの実\">じゃ\nしょうかん できないぞ！";
			catComment[2, 2, 2] = "<r=えら>選</r>んだカードの\nもようは、いくつかな？";
			catComment[2, 2, 3] = "";
			catComment[2, 3, 0] = "<r=ひか>光</r>ってるマス\nに<r=つ>着</r>くとゴールだよ！";
			catComment[2, 3, 1] = "";
			catComment[2, 3, 2] = "";
			catComment[2, 3, 3] = "";

			// Runs after the table is filled. Stages not listed here keep the positions set in the
			// scene.
			switch (Common.StageIdManager.NowStageId)
			{
				case Common.StageIdManager.StageIdEnum.Tutorial_1:
					// Deactivating the whole object also stops Update, so no labels or markers
					// track anything in the tutorial.
					gameObject.SetActive(false);
					break;
				case Common.StageIdManager.StageIdEnum.Stage_1_1:
					// The parent of each character object is moved and rotated, so the character
					// and anything else under that parent move together.
					objOhagi.transform.parent.localPosition = new Vector3(-1.105f, 0.974f, 2.514f);
					objOhagi.transform.parent.localRotation = Quaternion.Euler(0f, -151.558f, 0f);
					objDaihuku.transform.parent.localPosition = new Vector3(-4.172f, 0.8838806f, 2.525f);
					objDaihuku.transform.parent.localRotation = Quaternion.Euler(0f, 180f, 0f);
					objManzyuu.transform.parent.localPosition = new Vector3(-5.959f, 0.975f, -2.460f);
					objManzyuu.transform.parent.localRotation = Quaternion.Euler(0f, 183.466f, 0f);
					break;
				case Common.StageIdManager.StageIdEnum.Stage_2_1:
					objOhagi.transform.parent.localPosition = new Vector3(-1.900f, 1.250f, 2.180f);
					objOhagi.transform.parent.localRotation = Quaternion.Euler(0f, -151.558f, 0f);
					objDaihuku.transform.parent.localPosition = new Vector3(-3.110f, 0.8838806f, 2.525f);
					objDaihuku.transform.parent.localRotation = Quaternion.Euler(0f, 212.884f, 0f);
					objManzyuu.transform.parent.localPosition = new Vector3(-5.959f, 0.975f, -2.460f);
					objManzyuu.transform.parent.localRotation = Quaternion.Euler(0f, 183.466f, 0f);
					break;
				case Common.StageIdManager.StageIdEnum.Stage_3_1:
					objOhagi.transform.parent.localPosition = new Vector3(-2.067383f, 0.9838867f, 1.546876f);
					objOhagi.transform.parent.localRotation = Quaternion.Euler(0f, -151.558f, 0f);
					objDaihuku.transform.parent.localPosition = new Vector3(-3.067383f, 0.8838806f, 2.108875f);
					objDaihuku.transform.parent.localRotation = Quaternion.Euler(0f, 180f, 0f);
					objManzyuu.transform.parent.localPosition = new Vector3(-5.959f, 0.975f, -1.609f);
					objManzyuu.transform.parent.localRotation = Quaternion.Euler(0f, 183.466f, 0f);
					break;
				case Common.StageIdManager.StageIdEnum.Stage_Demo_1:
					objOhagi.transform.parent.localPosition = new Vector3(-5.050f, 1.350f, 0.229f);
					objOhagi.transform.parent.localRotation = Quaternion.Euler(0f, 190f, 0f);
					objDaihuku.transform.parent.localPosition = new Vector3(-3.000f, 1.400f, 2.100f);
					objDaihuku.transform.parent.localRotation = Quaternion.Euler(0f, -195f, 0f);
					objManzyuu.transform.parent.localPosition = new Vector3(-4.561f, 0.975f, -2.545f);
					objManzyuu.transform.parent.localRotation = Quaternion.Euler(0f, -150f, 0f);

					// Only the demo stage hides these three renderers; the objects stay active,
					// only their drawing is turned off.
					hideBucket.enabled = false;
					hideSao.enabled = false;
					hideHook.enabled = false;
					break;
			}
		}

		private void Update()
		{
			// World anchors are turned into screen points each frame, so the labels follow the
			// characters as the camera moves; this needs a camera tagged MainCamera.
			transOhagi.position = RectTransformUtility.WorldToScreenPoint(Camera.main, transformOhagiAnchor.position);
			transDaihuku.position = RectTransformUtility.WorldToScreenPoint(Camera.main, transformDaihukuAnchor.position);
			transManzyuu.position = RectTransformUtility.WorldToScreenPoint(Camera.main, transformManzyuuAnchor.position);

			// In the Combine scene the markers are spread apart. Ohagi sits at (-10, +1) from its
			// label, Daihuku at (+10, +1) because left * -10 points right, and Manzyuu at (-10,
			// +20).
			if (Common.StageIdManager.GetSceneName(Common.StageIdManager.NowStageId) == "Combine")
			{
				transMiniOhagi.position = transOhagi.position + Vector3.up + Vector3.left * 10f;
				transMiniDaihuku.position = transDaihuku.position + Vector3.up + Vector3.left * -10f;
				transMiniManzyuu.position = transManzyuu.position + Vector3.up * 20f + Vector3.left * 10f;
			}
			else
			{
				// Outside Combine each marker sits 1 unit above its label.
				transMiniOhagi.position = transOhagi.position + Vector3.up;
				transMiniDaihuku.position = transDaihuku.position + Vector3.up;
				transMiniManzyuu.position = transManzyuu.position + Vector3.up;
			}
		}

		public void ShowOhagiBalloon()
		{
			ShowBalloon(CatType.Ohagi);
		}

		public void ShowDaihukuBalloon()
		{
			ShowBalloon(CatType.Daihuku);
		}

		public void ShowManzyuuBalloon()
		{
			ShowBalloon(CatType.Manzyuu);
		}

		/// <summary>
		/// The local variable named transform shadows the component's own transform, so the balloon
		/// is parented under the chosen UI label, not under this object. A CatType with no case
		/// leaves it null.
		/// </summary>
		private void ShowBalloon(CatType catType)
		{
			Transform transform = null;
			Transform transMini = null;
			switch (catType)
			{
				case CatType.Ohagi:
					transform = transOhagi.transform;
					transMini = transMiniOhagi.transform;
					break;
				case CatType.Daihuku:
					transform = transDaihuku.transform;
					transMini = transMiniDaihuku.transform;
					break;
				case CatType.Manzyuu:
					transform = transManzyuu.transform;
					transMini = transMiniManzyuu.transform;
					break;
			}

			// The clone is named "CatBalloon" below, and this lookup relies on that name: a second
			// request while a balloon is still a child of the label does nothing. Renaming the
			// clone would let balloons stack.
			if (transform.Find("CatBalloon") == null)
			{
				GameObject clone = null;
				if (Common.StageIdManager.GetSceneName(Common.StageIdManager.NowStageId) == "Combine"
					&& catType == CatType.Manzyuu)
				{
					clone = GameObject.Instantiate(prefabCombineManzyuuBalloon, transform);
					clone.GetComponent<Common.CombineManzyuuBalloonCtrl>().SetText(GetCatComment(catType), true, false);
				}
				else
				{
					clone = GameObject.Instantiate(prefabBalloon, transform);
					clone.GetComponent<Common.OrderDisplayCtrl>().SetText(GetCatComment(catType), true, false);
					// The shared balloon is shrunk to 30% of its prefab scale and its own
					// AudioSource is muted, so only this component's clip plays below.
					clone.transform.localScale *= 0.3f;
					clone.GetComponent<AudioSource>().mute = true;
				}
				clone.name = "CatBalloon";
				GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
				// The marker is hidden once a balloon appears, and nothing in this class turns it
				// back on.
				transMini.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows Manzyuu's balloon at most once per component lifetime through the latch.
		/// ShowManzyuuBalloon is not limited by it.
		/// </summary>
		public void ForceShowManzyuuBalloon()
		{
			if (!isForceShowManzyuuBalloon)
			{
				isForceShowManzyuuBalloon = true;
				ShowBalloon(CatType.Manzyuu);
			}
		}

		/// <summary>
		/// Two switches turn the stage id into a stage group and a comment slot. For example,
		/// Stage_2_3 with Daihuku gives catComment[1, 1, 2], and Stage_Demo_1 gives [cat, 3, 0]. A
		/// stage in neither switch falls back to group 0, slot 0.
		/// </summary>
		private string GetCatComment(CatType catType)
		{
			int stageType = 0;
			switch (Common.StageIdManager.NowStageId)
			{
				case Common.StageIdManager.StageIdEnum.Stage_1_1:
				case Common.StageIdManager.StageIdEnum.Stage_1_2:
				case Common.StageIdManager.StageIdEnum.Stage_1_3:
				case Common.StageIdManager.StageIdEnum.Stage_1_4:
					stageType = 0;
					break;
				case Common.StageIdManager.StageIdEnum.Stage_2_1:
				case Common.StageIdManager.StageIdEnum.Stage_2_2:
				case Common.StageIdManager.StageIdEnum.Stage_2_3:
				case Common.StageIdManager.StageIdEnum.Stage_2_4:
					stageType = 1;
					break;
				case Common.StageIdManager.StageIdEnum.Stage_3_1:
				case Common.StageIdManager.StageIdEnum.Stage_3_2:
				case Common.StageIdManager.StageIdEnum.Stage_3_3:
				case Common.StageIdManager.StageIdEnum.Stage_3_4:
					stageType = 2;
					break;
				case Common.StageIdManager.StageIdEnum.Stage_Demo_1:
					stageType = 3;
					break;
			}

			int commentNumber = 0;
			switch (Common.StageIdManager.NowStageId)
			{
				case Common.StageIdManager.StageIdEnum.Stage_1_1:
				case Common.StageIdManager.StageIdEnum.Stage_2_1:
				case Common.StageIdManager.StageIdEnum.Stage_3_1:
				case Common.StageIdManager.StageIdEnum.Stage_Demo_1:
					commentNumber = 0;
					break;
				case Common.StageIdManager.StageIdEnum.Stage_1_2:
				case Common.StageIdManager.StageIdEnum.Stage_2_2:
				case Common.StageIdManager.StageIdEnum.Stage_3_2:
					commentNumber = 1;
					break;
				case Common.StageIdManager.StageIdEnum.Stage_1_3:
				case Common.StageIdManager.StageIdEnum.Stage_2_3:
				case Common.StageIdManager.StageIdEnum.Stage_3_3:
					commentNumber = 2;
					break;
				case Common.StageIdManager.StageIdEnum.Stage_1_4:
				case Common.StageIdManager.StageIdEnum.Stage_2_4:
				case Common.StageIdManager.StageIdEnum.Stage_3_4:
					commentNumber = 3;
					break;
			}
			return catComment[(int)catType, stageType, commentNumber];
		}

		/// <summary>
		/// Waits the given time in scaled game time, then runs the action once. Pausing time
		/// through Time.timeScale also delays the action.
		/// </summary>
		private IEnumerator Coroutine(float waitTime, System.Action action)
		{
			yield return new WaitForSeconds(waitTime);
			action();
		}
	}
}
