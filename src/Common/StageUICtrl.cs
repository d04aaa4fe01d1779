using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Common
{
	public class StageUICtrl : MonoBehaviour
	{
		private StageCtrl stageCtrl;

		public GameObject prefabProgramForm;

		private ProgramForm.ProgramFormCtrl _programFormCtrl;

		public ScrollRect scrollRect;

		public GameObject prefabResultUI;

		public Image imageControlPanelShadowImage;

		private List<ProgramForm.StepData> _stepList;

		public PlayPauseButtonCtrl playPauseButtonCtrl;

		public GameObject prefabAlertCanvas;

		[HideInInspector]
		private Collect.TutorialUICtrl _tutorialUICtrl;

		public GameObject objBackButton;

		[SerializeField]
		private GameObject prefabSceneSwitchFader;

		[SerializeField]
		private GameObject objMovieButton;

		[SerializeField]
		private GameObject objMoviePanel;

		[SerializeField]
		private TextMeshProRuby tmprStageName;

		[HideInInspector]
		public static StageUICtrl instance;

		[SerializeField]
		private GameObject objAdditionStageButton;

		[SerializeField]
		private GameObject objLinkleButton;

		[SerializeField]
		private Animator animatorLinkleButton;

		[SerializeField]
		private FastButtonCtrl fastButtonCtrl;

		private GameObject _programList;

		public Transform topPosition;

		public Transform bottomPosition;

		private Vector2 _sizeDelta = Vector2.zero;

		public Collect.TutorialUICtrl TutorialUICtrl => _tutorialUICtrl;

		/// <summary>
		/// Only the first StageUICtrl becomes the static instance; later ones leave it as it is.
		/// </summary>
		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		private void Start()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		private void Update()
		{
			Vector2 sizeDelta = ((RectTransform)base.transform).sizeDelta;
			// The camera rect is only recomputed when the panel size changes, not every frame.
			if (!(_sizeDelta == sizeDelta))
			{
				Rect rect = Camera.main.rect;
				rect.x = 0f;
				// Reserves a 200-unit strip on the right for this UI; at a width of 1000 the
				// camera's viewport width is (1000 - 200) / 1000 = 0.8.
				rect.width = (sizeDelta.x - 200f) / sizeDelta.x;
				Camera.main.rect = rect;
				_sizeDelta = sizeDelta;
			}
		}

		public void Init()
		{
			fastButtonCtrl.InitTimeScale();
			GameObject obj = UnityEngine.Object.Instantiate(prefabSceneSwitchFader, base.transform);
			SceneSwitchFaderCtrl component = obj.GetComponent<SceneSwitchFaderCtrl>();
			component.StartFadeIn(0.5f, "");
			objBackButton.SetActive(StageIdManager.NowStageId != StageIdManager.StageIdEnum.Tutorial_1);
			objLinkleButton.SetActive(StageIdManager.NowStageId != StageIdManager.StageIdEnum.Tutorial_1);
			ResetUI();
			// The tutorial and Demo_1 show only the stage name; every other stage adds the level
			// name on a second line.
			if (StageIdManager.NowStageId != StageIdManager.StageIdEnum.Tutorial_1 && StageIdManager.NowStageId != StageIdManager.StageIdEnum.Stage_Demo_1)
			{
				tmprStageName.Text = StageIdManager.GetStageName(StageIdManager.NowStageId) + Environment.NewLine + StageIdManager.GetLevelName(StageIdManager.NowStageLevel);
			}
			else
			{
				tmprStageName.Text = StageIdManager.GetStageName(StageIdManager.NowStageId);
			}
			objLinkleButton.SetActive(StageIdManager.NowStageId != StageIdManager.StageIdEnum.Tutorial_1);
			StopLinkleBeat();
			bool active = false;
			// The bonus stage button appears only on 2_1 or 3_1 at Normal level once that stage is
			// cleared.
			if ((StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_1 || StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_3_1) && StageIdManager.NowStageLevel == StageIdManager.StageLevelEnum.Normal && StageIdManager.GetStageStatus(StageIdManager.NowStageId, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Cleared)
			{
				StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_2_1, StageIdManager.StageLevelEnum.Addition);
				active = true;
			}
			objAdditionStageButton.SetActive(active);
		}

		public void ResetUI()
		{
			fastButtonCtrl.InitTimeScale();
			playPauseButtonCtrl.Init();
		}

		private void OnEnable()
		{
			fastButtonCtrl.InitTimeScale();
			imageControlPanelShadowImage.enabled = false;
			StageCtrl[] array = UnityEngine.Object.FindObjectsOfType<StageCtrl>();
			if (1 <= array.Length)
			{
				stageCtrl = UnityEngine.Object.FindObjectsOfType<StageCtrl>()[0];
			}
			// The program form is created once under the parent and found again by its name.
			if (base.transform.parent.Find("ProgramForm") == null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(prefabProgramForm, base.transform.parent);
				gameObject.SetActive(value: false);
				gameObject.name = "ProgramForm";
				_programFormCtrl = gameObject.GetComponent<ProgramForm.ProgramFormCtrl>();
				_programFormCtrl.stageUICtrl = this;
			}
			if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1)
			{
				_tutorialUICtrl = base.transform.parent.Find("TutorialUI").GetComponent<Collect.TutorialUICtrl>();
				_tutorialUICtrl.FocusOnUI(Collect.TutorialUICtrl.TutorialPageId.PanelEx00);
			}
			if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_1_3 || StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_3)
			{
				if (objMovieButton != null)
				{
					objMovieButton.SetActive(value: true);
				}
			}
			else if (objMovieButton != null)
			{
				objMovieButton.SetActive(value: false);
			}
		}

		private void ClearProgram()
		{
			foreach (Transform item in scrollRect.content)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}

		public void SetProgramList(List<ProgramForm.StepData> stepList)
		{
			// Destroy takes effect at the end of the frame, so the old children still exist while
			// the new copy is added.
			ClearProgram();
			// A list of two or fewer steps shows nothing and clears _stepList, so step lookups see
			// no program.
			if (stepList == null || stepList.Count <= 2)
			{
				_stepList = null;
				_programList = null;
				return;
			}
			_stepList = stepList;
			// Shows a copy of the editor's assembled program, with raycasts off so the copy is
			// display only.
			GameObject obj = UnityEngine.Object.Instantiate(_programFormCtrl.assembleRootCtrl.gameObject, scrollRect.content);
			obj.GetComponent<ProgramForm.AssembleRootCtrl>().SetRaycastCanvasGroup(isRaycast: false);
			obj.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, 0, 0);
			_programList = obj;
			// Layout is rebuilt now so HighlightStep reads current item positions.
			Canvas.ForceUpdateCanvases();
		}

		private void SetRaycastTargetOff(GameObject obj)
		{
			Image component = obj.GetComponent<Image>();
			if (component != null)
			{
				component.raycastTarget = false;
			}
			foreach (Transform item in obj.transform)
			{
				SetRaycastTargetOff(item.gameObject);
			}
		}

		/// <summary>
		/// End blocks are not counted. Returns 0 when there is no program.
		/// </summary>
		public int GetStepDataCount(KotonohaIdManager.KotonohaId stepDataID)
		{
			int num = 0;
			if (_stepList == null)
			{
				return num;
			}
			for (int i = 0; i < _stepList.Count; i++)
			{
				if (_stepList[i].kotonohaId == stepDataID && !_stepList[i].isEndBlock)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Returns the steps after the first start block with this id, up to the first end block
		/// with that id. Returns an empty list when there is no program or no such start block.
		/// </summary>
		public List<ProgramForm.StepData> GetChildStepDatas(KotonohaIdManager.KotonohaId stepDataID)
		{
			List<ProgramForm.StepData> list = new List<ProgramForm.StepData>();
			if (_stepList == null)
			{
				return list;
			}
			bool flag = false;
			for (int i = 0; i < _stepList.Count; i++)
			{
				if (_stepList[i].kotonohaId == stepDataID && _stepList[i].isEndBlock)
				{
					break;
				}
				if (flag)
				{
					list.Add(_stepList[i]);
				}
				if (_stepList[i].kotonohaId == stepDataID)
				{
					flag = true;
				}
			}
			return list;
		}

		public void HighlightStepInProgramList(int hashCode, bool isEndBlock)
		{
			if (_programList != null)
			{
				HighlightStep(_programList, hashCode, isEndBlock);
			}
		}

		/// <summary>
		/// Walks the whole cloned tree, so every item is set on or off and only the matching one
		/// stays highlighted.
		/// </summary>
		private void HighlightStep(GameObject obj, int hashCode, bool isEndBlock = false)
		{
			// Only the first of these components found on the object is used, checked in this
			// order.
			ProgramForm.StepItemCtrl component = obj.GetComponent<ProgramForm.StepItemCtrl>();
			ProgramForm.ConditionsFrameCtrl component2 = obj.GetComponent<ProgramForm.ConditionsFrameCtrl>();
			ProgramForm.FunctionFrameCtrl component3 = obj.GetComponent<ProgramForm.FunctionFrameCtrl>();
			float num = 0f;
			bool flag = false;
			if (component != null)
			{
				flag = component.hashCode == hashCode;
				num = component.transform.position.y;
				component.SetHighlight(flag);
			}
			else if (component2 != null)
			{
				// Condition and function frames stay unhighlighted when the end block is the
				// current step; plain step items ignore isEndBlock.
				flag = component2.hashCode == hashCode && !isEndBlock;
				num = component2.transform.position.y;
				component2.SetHighlight(flag);
			}
			else if (component3 != null)
			{
				flag = component3.hashCode == hashCode && !isEndBlock;
				num = component3.transform.position.y;
				component3.SetHighlight(flag);
			}
			// Scrolls just enough to bring the highlighted item back between topPosition and
			// bottomPosition.
			if (flag)
			{
				if (topPosition.position.y < num)
				{
					// With the item at y 520 and the top marker at 500, the content moves down by
					// 20.
					float num2 = num - topPosition.position.y;
					scrollRect.content.transform.position = new Vector3(scrollRect.content.transform.position.x, scrollRect.content.transform.position.y - num2, scrollRect.content.transform.position.z);
				}
				else if (num < bottomPosition.position.y)
				{
					// This difference is negative below the bottom marker, so subtracting it moves
					// the content up.
					float num3 = num - bottomPosition.position.y;
					scrollRect.content.transform.position = new Vector3(scrollRect.content.transform.position.x, scrollRect.content.transform.position.y - num3, scrollRect.content.transform.position.z);
				}
			}
			foreach (Transform item in obj.transform)
			{
				HighlightStep(item.gameObject, hashCode, isEndBlock);
			}
		}

		public void SetActiveControlPanel(bool isActive)
		{
			imageControlPanelShadowImage.enabled = !isActive;
		}

		public void OnProgrammingButton()
		{
			LockControlPanel500ms();
			fastButtonCtrl.InitTimeScale();
			StopLinkleBeat();
			// Multi-touch is turned off while the program editor is open.
			Input.multiTouchEnabled = false;
			stageCtrl.CallInitSub();
			ShowProgramForm();
			if (_tutorialUICtrl != null && StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1)
			{
				_tutorialUICtrl.FocusOnUI(Collect.TutorialUICtrl.TutorialPageId.PanelEx02);
			}
		}

		public void SetProgramStepList(List<ProgramForm.KotonohaInfo> programStepList)
		{
			_programFormCtrl.SetProgramStepList(programStepList);
		}

		public void LoadKotonoha(StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel, bool isUseIf, bool isUseLoop, bool isUseFunction, List<ProgramForm.KotonohaInfo> programStepList)
		{
			_programFormCtrl.LoadKotonoha(stageId, stageLevel, isUseIf, isUseLoop, isUseFunction, programStepList);
		}

		public void ShowProgramForm()
		{
			fastButtonCtrl.InitTimeScale();
			if (stageCtrl != null)
			{
				stageCtrl.Stop(isInitialize: false);
			}
			Input.multiTouchEnabled = false;
			_programFormCtrl.gameObject.SetActive(value: true);
		}

		public void OnPlayButton()
		{
			LockControlPanel500ms();
			fastButtonCtrl.InitTimeScale();
			StopLinkleBeat();
			if (stageCtrl != null)
			{
				stageCtrl.Play();
			}
			if (_tutorialUICtrl != null && StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1)
			{
				_tutorialUICtrl.FocusOnUI(Collect.TutorialUICtrl.TutorialPageId.PanelEx08);
			}
		}

		public void OnPauseButton()
		{
			fastButtonCtrl.InitTimeScale();
			StopLinkleBeat();
			if (stageCtrl != null)
			{
				stageCtrl.Pause();
			}
		}

		public void OnStopButton()
		{
			LockControlPanel500ms();
			fastButtonCtrl.InitTimeScale();
			StopLinkleBeat();
			if (stageCtrl != null)
			{
				stageCtrl.Stop(isInitialize: true);
			}
		}

		public void BackStageSelect()
		{
			GameObject obj = UnityEngine.Object.Instantiate(prefabSceneSwitchFader, base.transform);
			SceneSwitchFaderCtrl component = obj.GetComponent<SceneSwitchFaderCtrl>();
			component.StartFadeOut(0.5f, "");
			// The wait matches the 0.5-second fade-out, so the stage switch happens once the
			// screen is covered.
			StartCoroutine(Coroutine(0.5f, delegate
			{
				if (stageCtrl != null)
				{
					stageCtrl.BackStageSelect();
				}
			}));
		}

		private IEnumerator Coroutine(float waitTime, Action action)
		{
			// WaitForSeconds follows Time.timeScale, so the delay is in scaled time.
			yield return new WaitForSeconds(waitTime);
			action();
		}

		public bool SetProgramCode()
		{
			List<ProgramForm.StepData> programCode = _programFormCtrl.GetProgramCode();
			// Returns false only when the editor gives no program code.
			if (programCode == null)
			{
				Debug.LogWarning("プログラムリストをMainManagerに渡すに失敗");
				return false;
			}
			// A program with one step or none is passed on as null.
			if (programCode.Count <= 1)
			{
				programCode = null;
			}
			if (stageCtrl != null)
			{
				stageCtrl.SetProgramList(programCode);
			}
			return true;
		}

		public void ShowLinkleUI()
		{
			StopLinkleBeat();
			GameObject.FindWithTag("LinkleUI").GetComponent<LinkleUICtrl>().ShowMessage();
		}

		public void ShowResult(bool isSuccess, string stageName, float waitTime)
		{
			fastButtonCtrl.InitTimeScale();
			bool isLocked = StageIdManager.GetStageStatus(StageIdManager.GetNextStageId(StageIdManager.NowStageId), StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked;
			bool isLocked2 = StageIdManager.GetStageStatus(StageIdManager.NowStageId, StageIdManager.StageLevelEnum.Addition) == StageIdManager.StageStatusType.Locked;
			// Outside Normal level the result screen treats the next stage and the bonus stage as
			// unlocked.
			if (StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Normal)
			{
				isLocked = false;
				isLocked2 = false;
			}
			// Clearing 2_1 or 3_1 at Normal level shows the bonus stage button right away, without
			// waiting for Init.
			if (isSuccess && StageIdManager.NowStageLevel == StageIdManager.StageLevelEnum.Normal && (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_1 || StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_3_1))
			{
				objAdditionStageButton.SetActive(value: true);
			}
			if (isSuccess)
			{
				StageIdManager.SetMissionSucceeded();
			}
			UnityEngine.Object.Instantiate(prefabResultUI, base.transform.parent).GetComponent<ResultUICtrl>().ShowResult(isSuccess, stageName, waitTime, isLocked, isLocked2);
			Debug.Log("説明ボタンのリンクルを鼓動させる");
			if (animatorLinkleButton.isActiveAndEnabled)
			{
				animatorLinkleButton.Play("LinkleBeat");
			}
			if (_tutorialUICtrl != null && StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1)
			{
				_tutorialUICtrl.ShowCloseButton();
			}
		}

		public void LockControlPanel(bool isLock)
		{
			imageControlPanelShadowImage.enabled = isLock;
		}

		/// <summary>
		/// The shadow is enabled but made fully transparent, so it blocks input for 0.5 seconds
		/// without being visible.
		/// </summary>
		private void LockControlPanel500ms()
		{
			LockControlPanel(isLock: true);
			// The color is saved first so it can be restored when the lock ends.
			Color color = imageControlPanelShadowImage.color;
			imageControlPanelShadowImage.color = new Color(0f, 0f, 0f, 0f);
			StartCoroutine(Coroutine(0.5f, delegate
			{
				LockControlPanel(isLock: false);
				imageControlPanelShadowImage.color = color;
			}));
		}

		public void LockKotonoha(bool isLock, KotonohaIdManager.KotonohaId kotonohaId)
		{
			_programFormCtrl.LockKotonoha(isLock, kotonohaId);
		}

		public void SetConditionsOptions(KotonohaIdManager.KotonohaType type, List<ProgramForm.ConditionsInfo> listConditionsInfo)
		{
			_programFormCtrl.SetConditionsOptions(type, listConditionsInfo);
		}

		public void PopupBackAlertCanvas()
		{
			fastButtonCtrl.InitTimeScale();
			GameObject obj = UnityEngine.Object.Instantiate(prefabAlertCanvas, base.transform.parent);
			obj.name = "BackAlertCanvas";
			AlertCanvasCtrl component = obj.GetComponent<AlertCanvasCtrl>();
			component.PopupMode = AlertCanvasCtrl.PopupModeType.BackStageSelect;
			// The confirm text depends on the previous screen: the title or stage select.
			if (StageIdManager.NowPreviouStatus == StageIdManager.previouStatusEnum.Title)
			{
				component.SetInfoText("タイトルへもどります。\nよろしいですか？");
			}
			else
			{
				component.SetInfoText("ステージセレクトへ\nもどります。\nよろしいですか？");
			}
		}

		public void ShowMoviePanel()
		{
			Debug.Log("観察動画パネルを表示する");
			if (objMoviePanel != null)
			{
				objMoviePanel.SetActive(value: true);
			}
		}

		public void OnAdditionStageButton()
		{
			fastButtonCtrl.InitTimeScale();
			string sceneName = StageIdManager.GetSceneName(StageIdManager.NowStageId);
			// The level is set before loading, so the reloaded scene starts at Addition level.
			StageIdManager.NowStageLevel = StageIdManager.StageLevelEnum.Addition;
			GameObject obj = UnityEngine.Object.Instantiate(prefabSceneSwitchFader);
			SceneSwitchFaderCtrl component = obj.GetComponent<SceneSwitchFaderCtrl>();
			component.StartLoadScene(sceneName, 1f, "よみこみ中...");
		}

		public void StopLinkleBeat()
		{
			// The animator only gets the idle state while it is active; "Idol" must match the
			// state name in the animator.
			if (animatorLinkleButton.isActiveAndEnabled)
			{
				animatorLinkleButton.Play("Idol");
			}
		}
	}
}
