/*
 * Drives the stage screen's control panel: it creates the program editor form, relays the player's
 * play, pause, stop and programming actions to the single StageCtrl found in the scene, and shows
 * results, alerts and scene fades. A read-only copy of the assembled program is placed in a scroll
 * view, and the stage can query it for step counts and block contents or ask for a step to be
 * highlighted and scrolled into view. OnEnable must run before the editor-forwarding methods,
 * because it creates the form and stores its controller. Whether the tutorial, movie and
 * addition-stage elements appear depends on the current stage id and level in StageIdManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Common
{
	/// <summary>
	/// Holds the stage's control panel UI and a static instance that other code can reach.
	/// </summary>
	public class StageUICtrl : MonoBehaviour
	{
		private StageCtrl stageCtrl;

		public GameObject prefabProgramForm;

		private ProgramForm.ProgramFormCtrl _programFormCtrl;

		public ScrollRect scrollRect;

		public GameObject prefabResultUI;

		public Image imageControlPanelShadowImage;

		/// <summary>
		/// The step list last accepted by SetProgramList. It is null when there is no program, and
		/// the query methods then return empty results.
		/// </summary>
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

		/// <summary>
		/// The read-only copy of the program placed inside the scroll view.
		/// HighlightStepInProgramList walks this copy.
		/// </summary>
		private GameObject _programList;

		/// <summary>
		/// World-space upper limit for a highlighted item. Above it, the scroll content is shifted
		/// so the item comes back in view.
		/// </summary>
		public Transform topPosition;

		public Transform bottomPosition;

		/// <summary>
		/// Starts at zero, so the first Update always sets the camera viewport.
		/// </summary>
		private Vector2 _sizeDelta = Vector2.zero;

		public Collect.TutorialUICtrl TutorialUICtrl => _tutorialUICtrl;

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
			Vector2 sizeDelta = ((RectTransform)transform).sizeDelta;
			// The camera rect is changed only when the panel size changes, not on every frame.
			if (_sizeDelta != sizeDelta)
			{
				Rect rect = Camera.main.rect;
				rect.x = 0f;
				// Narrows the camera viewport so that the right-hand 200 units of the panel's
				// width fall outside it. For example, a width of 1000 gives (1000 - 200) / 1000 =
				// 0.8 of the screen.
				rect.width = (sizeDelta.x - 200f) / sizeDelta.x;
				Camera.main.rect = rect;
				_sizeDelta = sizeDelta;
			}
		}

		/// <summary>
		/// Called when a stage starts. It fades in, sets which buttons are shown and the stage
		/// title for the current stage and level, and resets the Linkle button animation.
		/// </summary>
		public void Init()
		{
			fastButtonCtrl.InitTimeScale();
			GameObject obj = Instantiate(prefabSceneSwitchFader, transform);
			SceneSwitchFaderCtrl sceneSwitchFaderCtrl = obj.GetComponent<SceneSwitchFaderCtrl>();
			sceneSwitchFaderCtrl.StartFadeIn(0.5f, "");
			objBackButton.SetActive(StageIdManager.NowStageId != StageIdManager.StageIdEnum.Tutorial_1);
			objLinkleButton.SetActive(StageIdManager.NowStageId != StageIdManager.StageIdEnum.Tutorial_1);
			ResetUI();
			// The level name is added on a second line, except for the first tutorial and the demo
			// stage.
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
			// The addition-stage button appears only on Stage_2_1 or Stage_3_1, at Normal level,
			// once that level has been cleared.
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
			// Takes the first StageCtrl in the scene, if there is one. The null checks in the
			// button handlers cover the case where none is found.
			StageCtrl[] stageCtrls = FindObjectsOfType<StageCtrl>();
			if (1 <= stageCtrls.Length)
			{
				stageCtrl = FindObjectsOfType<StageCtrl>()[0];
			}
			// Only one ProgramForm sibling is created, and it starts inactive. It is named so this
			// Find can see it later. If it already exists, _programFormCtrl is not assigned here.
			if (transform.parent.Find("ProgramForm") == null)
			{
				GameObject objProgramForm = Instantiate(prefabProgramForm, transform.parent);
				objProgramForm.SetActive(false);
				objProgramForm.name = "ProgramForm";
				_programFormCtrl = objProgramForm.GetComponent<ProgramForm.ProgramFormCtrl>();
				_programFormCtrl.stageUICtrl = this;
			}
			if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1)
			{
				_tutorialUICtrl = transform.parent.Find("TutorialUI").GetComponent<Collect.TutorialUICtrl>();
				_tutorialUICtrl.FocusOnUI(Collect.TutorialUICtrl.TutorialPageId.PanelEx00);
			}
			if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_1_3 || StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_3)
			{
				if (objMovieButton != null)
				{
					objMovieButton.SetActive(true);
				}
			}
			else if (objMovieButton != null)
			{
				objMovieButton.SetActive(false);
			}
		}

		private void ClearProgram()
		{
			// Destroy is deferred until the end of the frame, so the old children are still
			// present while the loop iterates.
			foreach (Transform item in scrollRect.content)
			{
				Destroy(item.gameObject);
			}
		}

		public void SetProgramList(List<ProgramForm.StepData> stepList)
		{
			ClearProgram();
			// A list with two steps or fewer counts as no program, and the stored state is
			// cleared.
			if (stepList == null || stepList.Count <= 2)
			{
				_stepList = null;
				_programList = null;
				return;
			}
			_stepList = stepList;
			// Clones the editor's assembled program into the scroll view. Raycasts are turned off
			// on the copy so it only displays the program, and its padding is removed.
			GameObject obj = Instantiate(_programFormCtrl.assembleRootCtrl.gameObject, scrollRect.content);
			obj.GetComponent<ProgramForm.AssembleRootCtrl>().SetRaycastCanvasGroup(isRaycast: false);
			obj.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, 0, 0);
			_programList = obj;
			// Forces a layout pass so that item positions are current before HighlightStep reads
			// them.
			Canvas.ForceUpdateCanvases();
		}

		/// <summary>
		/// Recursively sets raycastTarget to false on every Image in the given object and all of
		/// its descendants.
		/// </summary>
		private void SetRaycastTargetOff(GameObject obj)
		{
			Image image = obj.GetComponent<Image>();
			if (image != null)
			{
				image.raycastTarget = false;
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
			int count = 0;
			if (_stepList == null)
			{
				return count;
			}
			// For example, the list [Loop, Move, Loop end] with id Loop gives 1.
			for (int i = 0; i < _stepList.Count; i++)
			{
				if (_stepList[i].kotonohaId == stepDataID && !_stepList[i].isEndBlock)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns the steps after the first step with the given id, up to the first end block of
		/// that id. For example, [Loop, Move, Turn, Loop end] gives [Move, Turn]. If no step
		/// matches, the result is empty. Without a matching end block, every step after the start
		/// is returned.
		/// </summary>
		public List<ProgramForm.StepData> GetChildStepDatas(KotonohaIdManager.KotonohaId stepDataID)
		{
			List<ProgramForm.StepData> list = new List<ProgramForm.StepData>();
			if (_stepList == null)
			{
				return list;
			}
			bool isInBlock = false;
			for (int i = 0; i < _stepList.Count; i++)
			{
				// The end check comes before the add, so the end block itself is never included.
				if (_stepList[i].kotonohaId == stepDataID && _stepList[i].isEndBlock)
				{
					break;
				}
				if (isInBlock)
				{
					list.Add(_stepList[i]);
				}
				if (_stepList[i].kotonohaId == stepDataID)
				{
					isInBlock = true;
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
		/// Visits the whole hierarchy depth first. Every step item or frame gets SetHighlight, so
		/// earlier highlights are cleared in the same pass.
		/// </summary>
		private void HighlightStep(GameObject obj, int hashCode, bool isEndBlock = false)
		{
			ProgramForm.StepItemCtrl stepItemCtrl = obj.GetComponent<ProgramForm.StepItemCtrl>();
			ProgramForm.ConditionsFrameCtrl conditionsFrameCtrl = obj.GetComponent<ProgramForm.ConditionsFrameCtrl>();
			ProgramForm.FunctionFrameCtrl functionFrameCtrl = obj.GetComponent<ProgramForm.FunctionFrameCtrl>();
			float itemY = 0f;
			bool isHighlight = false;
			if (stepItemCtrl != null)
			{
				// A plain step item ignores isEndBlock. Condition and function frames light up
				// only for their start, not their end block.
				isHighlight = stepItemCtrl.hashCode == hashCode;
				itemY = stepItemCtrl.transform.position.y;
				stepItemCtrl.SetHighlight(isHighlight);
			}
			else if (conditionsFrameCtrl != null)
			{
				isHighlight = conditionsFrameCtrl.hashCode == hashCode && !isEndBlock;
				itemY = conditionsFrameCtrl.transform.position.y;
				conditionsFrameCtrl.SetHighlight(isHighlight);
			}
			else if (functionFrameCtrl != null)
			{
				isHighlight = functionFrameCtrl.hashCode == hashCode && !isEndBlock;
				itemY = functionFrameCtrl.transform.position.y;
				functionFrameCtrl.SetHighlight(isHighlight);
			}
			if (isHighlight)
			{
				// Shifts the content by the amount the item passes a limit. For example, with the
				// item at y=520 and the top at 500, the content moves down 20. Below the bottom
				// limit the difference is negative, so the content moves up.
				if (topPosition.position.y < itemY)
				{
					float overTop = itemY - topPosition.position.y;
					scrollRect.content.transform.position = new Vector3(scrollRect.content.transform.position.x, scrollRect.content.transform.position.y - overTop, scrollRect.content.transform.position.z);
				}
				else if (itemY < bottomPosition.position.y)
				{
					float underBottom = itemY - bottomPosition.position.y;
					scrollRect.content.transform.position = new Vector3(scrollRect.content.transform.position.x, scrollRect.content.transform.position.y - underBottom, scrollRect.content.transform.position.z);
				}
			}
			foreach (Transform item in obj.transform)
			{
				HighlightStep(item.gameObject, hashCode, isEndBlock);
			}
		}

		/// <summary>
		/// Has the opposite sense to LockControlPanel: true hides the shadow and frees the panel.
		/// </summary>
		public void SetActiveControlPanel(bool isActive)
		{
			imageControlPanelShadowImage.enabled = !isActive;
		}

		/// <summary>
		/// Stops the running stage through ShowProgramForm and opens the editor. Multi-touch stays
		/// off while editing.
		/// </summary>
		public void OnProgrammingButton()
		{
			LockControlPanel500ms();
			fastButtonCtrl.InitTimeScale();
			StopLinkleBeat();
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
			_programFormCtrl.gameObject.SetActive(true);
		}

		/// <summary>
		/// On the first tutorial this also moves the tutorial focus to its play-step page.
		/// </summary>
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

		/// <summary>
		/// The stage is told to go back only after the 0.5 second fade-out has finished.
		/// </summary>
		public void BackStageSelect()
		{
			GameObject obj = Instantiate(prefabSceneSwitchFader, transform);
			SceneSwitchFaderCtrl sceneSwitchFaderCtrl = obj.GetComponent<SceneSwitchFaderCtrl>();
			sceneSwitchFaderCtrl.StartFadeOut(0.5f, "");
			StartCoroutine(Coroutine(0.5f, delegate
			{
				if (stageCtrl != null)
				{
					stageCtrl.BackStageSelect();
				}
			}));
		}

		/// <summary>
		/// Waits waitTime seconds of scaled time, then runs action once.
		/// </summary>
		private IEnumerator Coroutine(float waitTime, Action action)
		{
			yield return new WaitForSeconds(waitTime);
			action();
		}

		/// <summary>
		/// Sends the editor's program to the stage. It returns false only when the editor returns
		/// null. A program of one step or fewer is sent as null.
		/// </summary>
		public bool SetProgramCode()
		{
			List<ProgramForm.StepData> programCode = _programFormCtrl.GetProgramCode();
			if (programCode == null)
			{
				Debug.LogWarning("プログラムリストをMainManagerに渡すに失敗");
				return false;
			}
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

		/// <summary>
		/// The lock flags tell the result UI what is still locked. They are reported as unlocked
		/// when the level is not Normal.
		/// </summary>
		public void ShowResult(bool isSuccess, string stageName, float waitTime)
		{
			fastButtonCtrl.InitTimeScale();
			bool isNextStageLocked = StageIdManager.GetStageStatus(StageIdManager.GetNextStageId(StageIdManager.NowStageId), StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked;
			bool isAdditionLocked = StageIdManager.GetStageStatus(StageIdManager.NowStageId, StageIdManager.StageLevelEnum.Addition) == StageIdManager.StageStatusType.Locked;
			if (StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Normal)
			{
				isNextStageLocked = false;
				isAdditionLocked = false;
			}
			// Shows the addition button right after the first clear, without waiting for the next
			// Init.
			if (isSuccess && StageIdManager.NowStageLevel == StageIdManager.StageLevelEnum.Normal && (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_1 || StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_3_1))
			{
				objAdditionStageButton.SetActive(true);
			}
			if (isSuccess)
			{
				StageIdManager.SetMissionSucceeded();
			}
			Instantiate(prefabResultUI, transform.parent).GetComponent<ResultUICtrl>().ShowResult(isSuccess, stageName, waitTime, isNextStageLocked, isAdditionLocked);
			Debug.Log("説明ボタンのリンクルを鼓動させる");
			// The Animator is played only when it is active and enabled. StopLinkleBeat returns it
			// to the "Idol" state.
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
		/// Blocks the panel for 0.5 seconds with a fully transparent shadow, so nothing looks
		/// dimmed. The shadow's own color is captured first and restored when it unlocks.
		/// </summary>
		private void LockControlPanel500ms()
		{
			LockControlPanel(isLock: true);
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

		/// <summary>
		/// The alert's text depends on whether the player came from the title screen or from stage
		/// select.
		/// </summary>
		public void PopupBackAlertCanvas()
		{
			fastButtonCtrl.InitTimeScale();
			GameObject obj = Instantiate(prefabAlertCanvas, transform.parent);
			obj.name = "BackAlertCanvas";
			AlertCanvasCtrl alertCanvasCtrl = obj.GetComponent<AlertCanvasCtrl>();
			alertCanvasCtrl.PopupMode = AlertCanvasCtrl.PopupModeType.BackStageSelect;
			if (StageIdManager.NowPreviousStatus == StageIdManager.PreviousStatusEnum.Title)
			{
				alertCanvasCtrl.SetInfoText("タイトルへもどります。\nよろしいですか？");
			}
			else
			{
				alertCanvasCtrl.SetInfoText("ステージセレクトへ\nもどります。\nよろしいですか？");
			}
		}

		public void ShowMoviePanel()
		{
			Debug.Log("観察動画パネルを表示する");
			if (objMoviePanel != null)
			{
				objMoviePanel.SetActive(true);
			}
		}

		/// <summary>
		/// Sets the level to Addition before loading the current stage's scene again, so the
		/// reloaded scene sees the new level.
		/// </summary>
		public void OnAdditionStageButton()
		{
			fastButtonCtrl.InitTimeScale();
			string sceneName = StageIdManager.GetSceneName(StageIdManager.NowStageId);
			StageIdManager.NowStageLevel = StageIdManager.StageLevelEnum.Addition;
			// The fader is created with no parent, unlike the fade in Init.
			GameObject obj = Instantiate(prefabSceneSwitchFader);
			SceneSwitchFaderCtrl sceneSwitchFaderCtrl = obj.GetComponent<SceneSwitchFaderCtrl>();
			sceneSwitchFaderCtrl.StartLoadScene(sceneName, 1f, "よみこみ中...");
		}

		public void StopLinkleBeat()
		{
			if (animatorLinkleButton.isActiveAndEnabled)
			{
				animatorLinkleButton.Play("Idol");
			}
		}
	}
}
