/*
 * Drives a side-scrolling stage camera from one or two touches, which either drag and pinch-zoom
 * the view or, when a hero is hand-controlled, steer that hero left, right or stop. Update fills
 * two touch slots and turns them into targets: a camera position (m_cameraManPosition) and a
 * pixels-per-meter zoom (cameraSize). LateUpdate then eases the real transform and the tk2d camera
 * toward those targets and keeps them inside the stage bounds. Near and far parallax layers are
 * offset from the target x. InitCameraman must run before StartCameraman, and a follow target set
 * by AttachFollowTarget overrides dragging until it is released or its time runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraManObject : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before Awake and after
	/// destruction.
	/// </summary>
	static CameraManObject	s_instance;

	public tk2dCamera ingameCamera;
	public Camera uiCamera;
	public Transform nuclearAppearRoot;

	Transform nearObj;
	Transform farObj;
	/// <summary>
	/// Parallax factors of 3/width and 1/width, so the near layer shifts three times as far as the
	/// far layer. For a stage 20 units wide they are 0.15 and 0.05.
	/// </summary>
	float	m_nearVal;
	float	m_farVal;

	/// <summary>
	/// Two slots, indexed 0 and 1; _ComputeInput counts slot 0 as 1 and slot 1 as 2.
	/// </summary>
	CustomTouchInfo[]		m_currentTouchInfos;

    /// <summary>
    /// Follow duration, the delay before a new tap may break a follow, and the time elapsed since
    /// the follow began.
    /// </summary>
    float m_followTime;
	float m_followForceTime;
	float m_followTimer;

	bool  m_prevMousePress;

	/// <summary>
	/// Holds a reference to one of the two slot objects, and _ComputeInput compares it by
	/// reference.
	/// </summary>
	CustomTouchInfo mCurrentControllerTouchInfo;

	bool m_isMove;
	/// <summary>
	/// Target zoom in pixels per meter; a larger value shows fewer world units, since the view
	/// width is 1136 / value.
	/// </summary>
	float m_cameraSize;

	HeroObject mControllerHero;

	public static CameraManObject Instance { get { return s_instance; } }

	public float cameraSize
	{
		get { return m_cameraSize; }
		// With maxZoom 120, assigning 200 stores 120, so every path that assigns it stays within
		// range.
		set { m_cameraSize = Mathf.Clamp(value, minZoom, maxZoom); }
	}

	public void SetControllerHero(HeroObject hero)
	{
		// The hero must not be null, because its AxisX is written with no check.
		mControllerHero = hero;
		mControllerHero.AxisX = 0;
	}

	Transform m_cachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if (m_cachedTransform == null)
				m_cachedTransform = transform;
			return m_cachedTransform;
		}
	}

	/// <summary>
	/// Holds at most one live effect per type, so a repeated ShowScreenEffect for a type already
	/// shown does nothing.
	/// </summary>
	Dictionary<EffectType, EffectObject> m_screenEffect = new Dictionary<EffectType, EffectObject>();
	public void ShowScreenEffect(EffectType effectType)
	{
		if (!m_screenEffect.ContainsKey(effectType))
		{
			Vector3 effectPosition = Vector3.zero;
			switch (effectType)
			{
				// WindStorm gets a 12-unit upward offset; every other type uses a zero offset.
				case EffectType.WindStorm: effectPosition.y = 12f; break;
			}
			m_screenEffect.Add(effectType, EffectObjectPool.Instance.ShowObject(effectType, ingameCamera.transform, effectPosition));
		}
	}

	/// <summary>
	/// The default None hides and forgets every effect; any other type affects only its own entry.
	/// A null entry is skipped when hiding but is still removed.
	/// </summary>
	public void HideScreenEffect(EffectType effectType = EffectType.None)
	{
		if (effectType == EffectType.None)
		{
			foreach (var effect in m_screenEffect)
			{
				if (effect.Value != null)
					effect.Value.HideObject();
			}
			m_screenEffect.Clear();
		}
		else if (m_screenEffect.ContainsKey(effectType))
		{
			if (m_screenEffect[effectType] != null)
				m_screenEffect[effectType].HideObject();
			m_screenEffect.Remove(effectType);
		}
	}

	/// <summary>
	/// m_stageRect is filled in InitCameraman. backGroundArea bounds the y clamp of the target and
	/// both axes of the clamp applied while zooming.
	/// </summary>
	public Rect m_stageRect;
	public Rect backGroundArea = new Rect(0, -0.8f, 30, 6.8f); 

	bool m_isStart;

	/// <summary>
	/// Design pixels per screen pixel inside the letterboxed viewport; on a full-width 2272-pixel
	/// screen x is 0.5, which scales both drags and pinch steps.
	/// </summary>
	Vector2 scaleFactor = Vector2.one;
	public float ManualWidth = 1136;
	public float ManualHeight = 640;

	public float minPinchSpeed = 0.4f;
	public float varianceInDistances = 1f;
	float dragMoveSpeed = 0.3f;

	float m_prevCameraSize;
	float followMargin = 2f;

	void Awake()
	{
		float rectX = 0, rectY = 0, rectWidth = 1, rectHeight = 1;
		
		// Letterboxes to the 1136x640 design aspect. On a 4:3 screen of 1024x768, rectHeight =
		// 1024*(640/1136)/768 = 0.751, giving bars of 0.1245 top and bottom.
		if((float)Screen.width / (float)Screen.height < ManualWidth / ManualHeight)
		{
			// Rounds the ratio to three decimals by scaling by 1000 and dividing back.
			rectHeight = Mathf.RoundToInt((Screen.width * (ManualHeight / ManualWidth)) / Screen.height * 1000) / 1000f;
			rectY = (1 - rectHeight) / 2;
		}
		else
		{
			rectWidth = Mathf.RoundToInt((Screen.height * (ManualWidth / ManualHeight)) / Screen.width * 1000) / 1000f;
			rectX = (1 - rectWidth) / 2;
		}

		ingameCamera.CameraSettings.rect = new Rect(rectX, rectY, rectWidth, rectHeight);

		m_currentTouchInfos = new CustomTouchInfo[2];

		// Computed after the rect is chosen, so it measures only the viewport's pixels and not the
		// bars.
		scaleFactor.x = 1136f / (Screen.width * rectWidth);
		scaleFactor.y = 640f / (Screen.height * rectHeight);

		for (int i = 0; i < m_currentTouchInfos.Length; i++)
			m_currentTouchInfos[i] = new CustomTouchInfo();

		m_stageRect = new Rect();

		s_instance = this;

		SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, Stage.selectStageData.bgm.ToString());

		// The inspector speeds are captured here so AttachFollowTarget and ReleaseFollowTarget can
		// fall back to them after a follow overrides them.
		m_defaultMoveSpeed = m_moveSpeed;
		m_defaultZoomSpeed = m_zoomSpeed;
	}

	void OnDestroy()
	{
		s_instance = null;
	}

	public float minZoom = 78f;
	public float maxZoom = 120f;
	public float moveSen = 1f;

	Vector3		m_cameraManPosition = Vector3.zero;
	Vector3		m_nearObjPosition = Vector3.zero;
	Vector3		m_farObjPosition = Vector3.zero;
	Vector3		m_fixedCameraManPosition = Vector3.zero;

	public float m_moveSpeed = 1.5f;
	public float m_zoomSpeed = 1f;

	public GameObject dummyObj;
	public void InitCameraman( StageData stageData, Transform nearObj = null, Transform farObj = null)
	{
		this.nearObj = nearObj;
		this.farObj = farObj;

		if (dummyObj != null)
		{
			DestroyImmediate(dummyObj);
			dummyObj = null;
			

		}
		startXPos = stageData.startXPos;
		endXPos = stageData.endXPos;

		ingameCamera.gameObject.SetActive(true);
		// A stage from 0 to 20 gives a width of 20, and minZoom becomes max(56.8, 50) = 56.8. When
		// fully zoomed out, the 1136-pixel view then spans exactly the stage width.
		m_stageRect.Set(stageData.startXPos, -0.8f, stageData.endXPos - stageData.startXPos, 7.2f);
		minZoom = Mathf.Max(1136f / m_stageRect.width, 50);
		m_nearVal = 3f / m_stageRect.width;
		m_farVal = 1f / m_stageRect.width;
		cameraSize = 80;
		m_prevCameraSize = cameraSize;
		// Written straight to the camera so the stage opens at zoom 80 without an eased zoom.
		ingameCamera.CameraSettings.orthographicPixelsPerMeter = cameraSize;

		m_cameraManPosition.Set(stageData.startXPos, 0, 0);

		// Clamping before placing the transform makes the view start with its left edge on
		// startXPos. With ppm 80 the view is 14.2 wide, so x becomes 7.1 minus the camera's local
		// x.
		_CheckCameramanPosition();

		cachedTransform.position = m_cameraManPosition;

		if (farObj)
		{
			// The offset is zero when camera x equals half the stage width. With width 20, far
			// factor 0.05 and x 7.1, it is -(7.1-10)*0.05 = 0.145.
			m_farObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_farVal;
			farObj.localPosition = m_farObjPosition;
		}

		if (nearObj)
		{
			m_nearObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_nearVal;
			nearObj.localPosition = m_nearObjPosition;
		}
		
	}

	public void StartCameraman()
	{
		// Repeated calls do nothing; the flag only gates the Update and LateUpdate work.
		if (m_isStart)
			return;

		m_isStart = true;
	}

	public void EndCameraman()
	{
		if (!m_isStart)
			return;

		// Resets before the flag drops, so the camera is back at the start when it stops.
		ResetInfo();

		m_isStart = false;
	}

	public void ResetInfo()
	{
		// Snaps the camera and layers to the stage start at zoom 80, drops any follow target and
		// empties both touch slots.
		m_cameraManPosition.Set(startXPos, 0, 0);
		m_followTarget = null;
		m_prevCameraSize = 80;
		cameraSize = 80;
		ingameCamera.CameraSettings.orthographicPixelsPerMeter = cameraSize;
		m_followTimer = 0;

		for (int i = 0; i < m_currentTouchInfos.Length; i++)
			m_currentTouchInfos[i].Reset();

		_CheckCameramanPosition();

		cachedTransform.position = m_cameraManPosition;

		if (farObj)
		{
			m_farObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_farVal;
			farObj.localPosition = m_farObjPosition;
		}

		if (nearObj)
		{
			m_nearObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_nearVal;
			nearObj.localPosition = m_nearObjPosition;
		}
		
		m_isMove = false;
	}


	protected virtual bool _AvailableTouch(Vector2 touchPosition)
	{
		// Screen y is measured from the bottom, so the lowest 21% is rejected. On a 640-pixel-high
		// screen any touch below 134.4 is ignored.
		if (touchPosition.y < Screen.height * 0.21f)
			return false;

		if (uiCamera == null)
			return true;

		// Any 2D or 3D collider hit by the UI camera's ray counts as UI and rejects the touch;
		// with no uiCamera only the height rule applies.
		Ray ray = uiCamera.ScreenPointToRay(touchPosition);

		{
			RaycastHit2D hit2D = Physics2D.GetRayIntersection(ray, float.PositiveInfinity);
			if (hit2D.collider != null)
				return false;
		}

		{
			RaycastHit hit3D;
			if (Physics.Raycast(ray, out	hit3D))
				return false;
		}
		return true;
	}


	void _CheckMultiInput()
	{
		// Marks the slots refreshed this frame; any slot not marked is reset after the loop, so a
		// lifted finger frees its slot.
		bool[] touched = new bool[2];

		// Known finger ids keep their slot; a new finger takes a free slot only on Began and only
		// outside the UI. Extra fingers beyond two are skipped.
		foreach (Touch touch in Input.touches)
		{
			if (m_currentTouchInfos[0].fingerId == touch.fingerId)
			{
				m_currentTouchInfos[0].Set(touch);
				touched[0] = true;
			}
			else if (m_currentTouchInfos[1].fingerId == touch.fingerId)
			{
				m_currentTouchInfos[1].Set(touch);
				touched[1] = true;
			}
			else if (!m_currentTouchInfos[0].visited)
			{
				// If slot 0 is free but this touch is not beginning, the chain ends here and never
				// tries slot 1.
				if (touch.phase == TouchPhase.Began && _AvailableTouch(touch.position))
				{
					m_currentTouchInfos[0].Set(touch);
					touched[0] = true;
				}
			}
			else if (!m_currentTouchInfos[1].visited)
			{
				if (touch.phase == TouchPhase.Began && _AvailableTouch(touch.position))
				{
					m_currentTouchInfos[1].Set(touch);
					touched[1] = true;
				}
			}
			else
			{
				continue;
			}
		}

		for (int i = 0; i < touched.Length; i++)
		{
			if (!touched[i])
				m_currentTouchInfos[i].Reset();
		}
	}

	void _CheckInput_UnityEditor()
	{
		// Feeds slot 0 from the mouse: a press outside the UI begins a touch, holding gives Moved
		// and releasing gives Ended.
		bool isPress = Input.GetMouseButton(0);
		Vector2 touchPos = Input.mousePosition;

		if (!m_currentTouchInfos[0].visited)
		{
			if (isPress && _AvailableTouch(touchPos))
				m_currentTouchInfos[0].DebugSet(TouchPhase.Began, touchPos);
		}
		else
		{
			m_currentTouchInfos[0].DebugSet(isPress ? TouchPhase.Moved : TouchPhase.Ended, touchPos);
		}

		// Scrolling down adds 10*0.3*scaleFactor.x (3 at scale 1) and zooms in; scrolling up
		// subtracts the same amount. This happens only while nothing is followed.
		if (m_followTarget == null)
			cameraSize = Mathf.Clamp(cameraSize -
				(Input.GetAxis("Mouse ScrollWheel") == 0 ? 0 :
				 Input.GetAxis("Mouse ScrollWheel") < 0 ? -10f * dragMoveSpeed * scaleFactor.x : 10f * dragMoveSpeed * scaleFactor.x), minZoom, maxZoom);
	}

	void _ComputeInput()
	{
		// A bitmask of live slots: 1 means only slot 0, 2 means only slot 1 and 3 means both. A
		// slot that has ended or was cancelled is reset, counts nothing and stops being the
		// controller touch.
		int touchCount = 0;
		for (int i = 0; i < m_currentTouchInfos.Length; i++)
		{
			if (m_currentTouchInfos[i].visited)
			{
				if (m_currentTouchInfos[i].phase == TouchPhase.Ended || m_currentTouchInfos[i].phase == TouchPhase.Canceled)
				{
					if (mCurrentControllerTouchInfo != null && mCurrentControllerTouchInfo == m_currentTouchInfos[i])
						mCurrentControllerTouchInfo = null;
					m_currentTouchInfos[i].Reset();
				}
				else
					touchCount += (i + 1);
			}
		}

		// Free camera mode, used when there is no hero or the hero is automatic; touches move and
		// zoom the view.
		if (mControllerHero == null || mControllerHero.isAuto)
		{
			mCurrentControllerTouchInfo = null;
			switch (touchCount)
			{
				case 1:
					if (m_currentTouchInfos[0].phase == TouchPhase.Began)
					{
						// With followForceTime 1, a tap during the first second of a follow leaves
						// the follow in place, and a later tap releases it and restores the size.
						if (m_followForceTime < m_followTimer)
							ReleaseFollowTarget(m_followTarget, true);

						// If no drag happened in the last 0.1 s of real time, the target is set to
						// the current transform so a tap stops any remaining glide.
						if (moveTime + .1f < RealTime.time)
							m_cameraManPosition = m_cachedTransform.position;

					}
					else if (m_followTarget == null)
					{
						_Move(m_currentTouchInfos[0]);
					}
					break;

				// Only slot 1 is live, so it drags just as slot 0 would.
				case 2:
					if (m_followTarget == null)
					{
						_Move(m_currentTouchInfos[1]);
					}
					break;

				case 3:
					if (m_followTarget == null)
					{
						_PinchZoom(m_currentTouchInfos[0], m_currentTouchInfos[1]);
					}
					break;
			}

			// The camera sits 2 units (followMargin) ahead of the target in x. When followTime
			// runs out, for example after 3 s, the follow is released and the prior zoom restored.
			if (m_followTarget != null)
			{
				m_followTimer += Time.deltaTime;
				if (m_followTimer < m_followTime)
				{
					m_cameraManPosition.x = m_followTarget.position.x - ingameCamera.transform.localPosition.x + followMargin;
				}
				else
				{
					ReleaseFollowTarget(m_followTarget, true);
				}
			}
		}
		else
		{
			// Hand-controlled hero mode: the follow has no timer and touches steer the hero.
			if (m_followTarget != null)
			{
				m_cameraManPosition.x = m_followTarget.position.x - ingameCamera.transform.localPosition.x + followMargin;
			}
			if ( touchCount > 0)
			{
				// With no controller touch, the first slot that is beginning or moving outside the
				// UI takes over. While one is held, only a newly begun touch can replace it, so
				// the newest finger wins.
				if (mCurrentControllerTouchInfo == null)
				{
					for (int i = 0; i < m_currentTouchInfos.Length; i++)
					{
						if ( m_currentTouchInfos[i].phase == TouchPhase.Began || m_currentTouchInfos[i].phase == TouchPhase.Moved)
						{
							if (_AvailableTouch(m_currentTouchInfos[i].endPos))
							{
								mCurrentControllerTouchInfo = m_currentTouchInfos[i];
								break;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < m_currentTouchInfos.Length; i++)
					{
						if (m_currentTouchInfos[i].phase == TouchPhase.Began)
						{
							if (_AvailableTouch(m_currentTouchInfos[i].endPos))
							{
								mCurrentControllerTouchInfo = m_currentTouchInfos[i];
								break;
							}
						}
					}
				}
				
			}
			else
			{
				mCurrentControllerTouchInfo = null;
			}

			if (mCurrentControllerTouchInfo != null && mControllerHero != null)
			{
				// The screen splits into left 40%, middle 20% and right 40%. On a 1000-pixel-wide
				// screen, x 350 gives Left, 650 gives Right and 500 gives Stop.
				if (mCurrentControllerTouchInfo.endPos.x < (Screen.width * 0.4))
					mControllerHero.Left();
				else if (mCurrentControllerTouchInfo.endPos.x > (Screen.width * 0.6))
					mControllerHero.Right();
				else
					mControllerHero.Stop();
			}
			else if (mControllerHero != null)
				mControllerHero.Stop();
		}
	}

	void Update()
	{
		if (m_isStart)
		{
			_CheckMultiInput();
			_ComputeInput();
		}
	}

	void LateUpdate()
	{
		if (m_isStart)
		{
			// Zoom is applied before position, so the position clamp uses this frame's pixels per
			// meter.
			_UpdateCameramanOrthographicPixelsPerMeter();
			_UpdateCameramanPosition();
		}
	}

	void _CheckCameramanPosition()
	{
		// Visible world size at the current zoom; at ppm 80 it is 14.2 by 8.
		float w = 1136f / ingameCamera.CameraSettings.orthographicPixelsPerMeter;
		float h = 640f / ingameCamera.CameraSettings.orthographicPixelsPerMeter;

		if (m_cameraManPosition.x > endXPos - w / 2 - ingameCamera.transform.localPosition.x)
		{
			m_cameraManPosition.x = endXPos - w / 2 - ingameCamera.transform.localPosition.x;
		}

		// The lower bound is checked last, so it wins when the stage is narrower than the view.
		// Likewise at ppm 80 the y range needs at least 3.2 but allows at most 2.0, so y ends at
		// 3.2 minus the local offset.
		if (m_cameraManPosition.x < startXPos + w / 2 - ingameCamera.transform.localPosition.x)
		{
			m_cameraManPosition.x = startXPos + w / 2 - ingameCamera.transform.localPosition.x;
		}

		if (m_cameraManPosition.y > backGroundArea.yMax  - h / 2 - ingameCamera.transform.localPosition.y)
		{
			m_cameraManPosition.y = backGroundArea.yMax - h / 2 - ingameCamera.transform.localPosition.y;
		}

		if (m_cameraManPosition.y < backGroundArea.yMin + h / 2  - ingameCamera.transform.localPosition.y)
		{
			m_cameraManPosition.y = backGroundArea.yMin + h / 2 - ingameCamera.transform.localPosition.y;
		}
	}

	float moveTime;
	/// <summary>
	/// Stamps the drag time that the tap check reads. A drag of 100 pixels over 0.016 s at moveSen
	/// 1 and scale 1 moves the target 1.6 units.
	/// </summary>
	void _Move(CustomTouchInfo touchInfo)
	{
		moveTime = RealTime.time;
		m_cameraManPosition.x += touchInfo.deltaPos.x * Time.deltaTime * moveSen * scaleFactor.x;
	}

	void _PinchZoom(CustomTouchInfo touch0, CustomTouchInfo touch1)
	{
		Vector2 prevDiff = touch0.prevPos - touch1.prevPos;
		Vector2 diff = touch0.endPos - touch1.endPos;
		// Change in finger separation. Values within ±varianceInDistances are ignored as jitter; a
		// shrinking gap zooms out and a growing gap zooms in.
		float length = diff.magnitude - prevDiff.magnitude;

		float dist0 = (touch0.endPos - touch0.prevPos).magnitude;
		float dist1 = (touch1.endPos - touch1.prevPos).magnitude;

		if (length + varianceInDistances <= 0f)
		{
			// At least one finger must have moved more than minPinchSpeed*deltaTime. The step is
			// (dist0+dist1)*scale*0.3, capped at 5, so two 10-pixel moves give 6 and are capped to
			// 5.
			if (dist0 > minPinchSpeed * Time.deltaTime || dist1 > minPinchSpeed * Time.deltaTime)
			{
				cameraSize = Mathf.Clamp(cameraSize - Mathf.Clamp((dist0 + dist1) * scaleFactor.x * dragMoveSpeed, 0, 5), minZoom, maxZoom);
			}
		}

		if (length - varianceInDistances >= 0f)
		{
			if (dist0 > minPinchSpeed * Time.deltaTime || dist1 > minPinchSpeed * Time.deltaTime)
			{
				cameraSize = Mathf.Clamp(cameraSize + Mathf.Clamp((dist0 + dist1) * scaleFactor.x * dragMoveSpeed, 0, 5), minZoom, maxZoom);
			}
		}

		// Storing the pinch result means a later release that restores the size returns to it.
		m_prevCameraSize = cameraSize;
	}

	void _UpdateCameramanOrthographicPixelsPerMeter()
	{
		if (ingameCamera.CameraSettings.orthographicPixelsPerMeter != cameraSize)
		{
			// Closes a fraction zoomSpeed*dt of the gap each frame, so going from 80 toward 120 at
			// speed 1 with dt 0.02 gives 80.8. It snaps once within 0.04.
			ingameCamera.CameraSettings.orthographicPixelsPerMeter =
				Mathf.Lerp(ingameCamera.CameraSettings.orthographicPixelsPerMeter, cameraSize, m_zoomSpeed * Time.deltaTime);

			if (Mathf.Abs(ingameCamera.CameraSettings.orthographicPixelsPerMeter - cameraSize) < 0.04f)
				ingameCamera.CameraSettings.orthographicPixelsPerMeter = cameraSize;

			float w = 1136f / ingameCamera.CameraSettings.orthographicPixelsPerMeter;
			float h = 640f / ingameCamera.CameraSettings.orthographicPixelsPerMeter;

			//Camera position
			Vector3 camPos = cachedTransform.position;

			// Here x is clamped to backGroundArea instead of the stage start and end, and the
			// transform itself is moved, not the target.
			if (camPos.x > backGroundArea.xMax - w / 2 - ingameCamera.transform.localPosition.x)
			{
				camPos.x = backGroundArea.xMax - w / 2 - ingameCamera.transform.localPosition.x;
			}

			if (camPos.x < backGroundArea.xMin + w / 2 - ingameCamera.transform.localPosition.x)
			{
				camPos.x = backGroundArea.xMin + w / 2  - ingameCamera.transform.localPosition.x;
			}

			if (camPos.y > backGroundArea.yMax - h / 2 - ingameCamera.transform.localPosition.y)
			{
				camPos.y = backGroundArea.yMax - h / 2 - ingameCamera.transform.localPosition.y;
			}

			if (camPos.y < backGroundArea.yMin + h / 2 - ingameCamera.transform.localPosition.y)
			{
				camPos.y = backGroundArea.yMin + h / 2  - ingameCamera.transform.localPosition.y;
			}

			cachedTransform.position = camPos;

			if (farObj)
			{
				m_farObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_farVal;
				farObj.localPosition = m_farObjPosition;
			}

			if (nearObj)
			{
				m_nearObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_nearVal;
				nearObj.localPosition = m_nearObjPosition;
			}
		}

	}

	void _UpdateCameramanPosition()
	{
		// _CheckCameramanPosition rewrites the target itself, so a drag past the edge is discarded
		// and never queued.
		if (m_cameraManPosition != cachedTransform.position)
		{
			_CheckCameramanPosition();

			float distance = Vector3.Distance(m_cameraManPosition, cachedTransform.position);
			if (Mathf.Abs(distance) > 0.001f)
			{
				// Moves a fraction m_moveSpeed*dt of the remaining distance, for example 3% per
				// frame at 1.5 and 0.02. The layers ease by the same fraction, and the last step
				// under 0.001 snaps exactly.
				cachedTransform.position = Vector3.Lerp(cachedTransform.position, m_cameraManPosition, m_moveSpeed * Time.deltaTime);

				if (farObj)
				{
					m_farObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_farVal;
					farObj.localPosition = Vector3.Lerp(farObj.localPosition, m_farObjPosition, m_moveSpeed * Time.deltaTime);
				}

				if (nearObj)
				{
					m_nearObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_nearVal;
					nearObj.localPosition = Vector3.Lerp(nearObj.localPosition, m_nearObjPosition, m_moveSpeed * Time.deltaTime);
				}
			}
			else
			{
				cachedTransform.position = m_cameraManPosition;

				if (farObj)
				{
					m_farObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_farVal;
					farObj.localPosition = m_farObjPosition;
				}

				if (nearObj)
				{
					m_nearObjPosition.x = -(m_cameraManPosition.x - m_stageRect.width * 0.5f) * m_nearVal;
					nearObj.localPosition = m_nearObjPosition;
				}

			}
		}
	}

	//------------------------------------------------------------------------------------------------------
	public float startXPos;
	public float endXPos;

	Transform m_followTarget;

	float m_defaultMoveSpeed;
	float m_defaultZoomSpeed;

	//followTarget -> Following target
	//moveSpeed > -1 -> camera moving speed
	//zoomSpeed > -1 -> camera zoom speed
	//zoomSize -> camera size follow target
	//forcing  -> forcing camera follow 
	public void AttachFollowTarget(Transform followTarget, float moveSpeed = -1, float zoomSpeed = -1, float zoomSize = 80, float followTime = 999, bool forcing = false, float followForceTime = 0f)
	{
		// With a hand-controlled hero, only that hero's transform can be followed.
		if (mControllerHero != null && !mControllerHero.isAuto && mControllerHero.transform != followTarget)
			return;

		if (!forcing)
		{
			// Without forcing, the call is ignored when a target already exists, the target is
			// null or the target lies outside the 0..1 viewport. Forcing skips these checks and
			// can replace a current target.
			if (m_followTarget != null || followTarget == null)
				return;

			Vector3 viewportPoint = ingameCamera.GetComponent<Camera>().WorldToViewportPoint(followTarget.position);
			if (viewportPoint.x < 0 || viewportPoint.x > 1 || viewportPoint.y < 0 || viewportPoint.y > 1)
				return;
		}
		m_followTarget = followTarget;
		m_followTime = followTime;
		m_followForceTime = followForceTime;
		m_followTimer = 0;
		// Saves the current zoom for a later restore. The new zoom goes through the clamping
		// setter, so a zoomSize of 200 becomes 120.
		m_prevCameraSize = ingameCamera.CameraSettings.orthographicPixelsPerMeter;
		cameraSize = zoomSize;
		m_moveSpeed = moveSpeed < 0 ? m_defaultMoveSpeed : moveSpeed;
		m_zoomSpeed = zoomSpeed < 0 ? m_defaultZoomSpeed : zoomSpeed;
	}

	public void ReleaseFollowTarget(Transform followTarget, bool restoreCameraSize = false)
	{
		// Acts only when the given transform is the current target, so a stale release from
		// another object does nothing.
		if (m_followTarget == followTarget)
		{
			if (restoreCameraSize && m_followTarget != null)
			{
				// Restoring returns to the zoom saved at attach or by the last pinch; otherwise
				// the zoom freezes where the easing has reached.
				cameraSize = m_prevCameraSize;
			}
			else
			{
				cameraSize = ingameCamera.CameraSettings.orthographicPixelsPerMeter;
			}
			m_followTarget = null;
			m_followTimer = 0;
			// Resets the target to the present transform so the camera stops where it is and does
			// not glide on to the follow point.
			m_cameraManPosition = cachedTransform.position;
			m_moveSpeed = m_defaultMoveSpeed;
			m_zoomSpeed = m_defaultZoomSpeed;
		}
	}
}
