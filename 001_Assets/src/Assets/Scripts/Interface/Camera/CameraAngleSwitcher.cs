using System;
using UnityEngine;

[Serializable]
public class CameraAngleSwitcherGroupData {
	[HideInInspector]
	public string name;
	public CameraAngleSwitcherCameraData[] cameraData;
	public int cameraIndex;
	private int lastCameraIndex;
	public int[] switchOrder;	//order is per-index
	public int switchOrderIndex;
	private int nextSwitchOrderIndex;
	private int lastSwitchOrderIndex;
	public bool reverse;
	[HideInInspector]
	public float switchSlider;
	[HideInInspector]
	public float desiredSwitchSlider;
	[HideInInspector]
	public Camera sliderCamera;
	private float switchSliderLerpSpeed = 10.0f;
	private kCameraControl sliderCameraFrom;
	private kCameraControl sliderCameraTo;
	private float switchSliderUnitSize;
	private float switchSliderValue;
	private float switchSliderMod;
	private Vector3 sliderCameraTarget;
	private bool updateIndexByDrag;

	public CameraAngleSwitcherGroupData (kCameraControl _cameraControl){
		this.cameraData = new CameraAngleSwitcherCameraData[0];
		this.switchOrder = new int[0];
		AddCamera(_cameraControl);
	}

	public virtual void AddCamera(kCameraControl cameraControl) {
		cameraData = (CameraAngleSwitcherCameraData[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(CameraAngleSwitcherCameraData), cameraData, new CameraAngleSwitcherCameraData[] { new CameraAngleSwitcherCameraData(cameraControl) });
	
	}

	public virtual void Update() {
		for (int i = 0; i < cameraData.Length; i++)
			cameraData[i].name = cameraData[i].cameraControl.name;
		if (cameraData.Length > 0 && switchOrder.Length > 0)
			name = cameraData[switchOrder[0]].name;
	}

	public virtual int GetSwitchOrderIndex(int _index) {
		if (reverse && _index > 0)
		_index = Mathf.Abs(_index - switchOrder.Length);
		return _index;
	}
	
	public virtual int GetCameraIndexInOrder(int _index) {
		return switchOrder[GetSwitchOrderIndex(_index)];
	}
	
	public virtual void UpdateSlider() {
		switchSliderUnitSize = 1.0f / Mathf.Max(1, switchOrder.Length - 1);
		switchSliderValue = switchSlider / switchSliderUnitSize;
		if (updateIndexByDrag) {
			switchOrderIndex = (int)Mathf.Floor(switchSliderValue);
		}
		if (switchOrderIndex >= switchOrder.Length)
			switchOrderIndex = 0;
		nextSwitchOrderIndex = switchOrderIndex + 1;
		if (switchSliderValue >= switchOrder.Length)
			switchSliderValue = 0;
		switchSliderMod = switchSliderValue - switchOrderIndex;
		if (switchSliderMod < 0.5f)
			desiredSwitchSlider = switchSliderUnitSize * switchOrderIndex;
		else
			desiredSwitchSlider = switchSliderUnitSize * nextSwitchOrderIndex;
		if (nextSwitchOrderIndex >= switchOrder.Length)
			nextSwitchOrderIndex = 0;
		if (Mathf.Abs(switchSlider - desiredSwitchSlider) < switchSliderUnitSize * 2.0f)
			switchSlider = Mathf.Lerp(switchSlider, desiredSwitchSlider, Time.deltaTime * switchSliderLerpSpeed);
		else
			switchSlider = desiredSwitchSlider;
		if (switchOrderIndex >= 0 && switchOrderIndex < switchOrder.Length && GetCameraIndexInOrder(switchOrderIndex) >= 0 && GetCameraIndexInOrder(switchOrderIndex) < cameraData.Length)
			sliderCameraFrom = cameraData[GetCameraIndexInOrder(switchOrderIndex)].cameraControl;
		if (nextSwitchOrderIndex >= 0 && nextSwitchOrderIndex < switchOrder.Length && GetCameraIndexInOrder(nextSwitchOrderIndex) >= 0 && GetCameraIndexInOrder(nextSwitchOrderIndex) < cameraData.Length)
			sliderCameraTo = cameraData[GetCameraIndexInOrder(nextSwitchOrderIndex)].cameraControl;
		
		UpdateSliderCamera();
	}

	public virtual void UpdateSliderCamera() { 
		if (sliderCamera != null) {
			sliderCamera.transform.position = Vector3.Lerp(sliderCameraFrom.transform.position, sliderCameraTo.transform.position, switchSliderMod);
			sliderCameraTarget = Vector3.Lerp(sliderCameraFrom.target.position, sliderCameraTo.target.position, switchSliderMod);
			sliderCamera.transform.rotation = Quaternion.LookRotation(sliderCameraTarget - sliderCamera.transform.position);
		}
	}

	public virtual void SetSlider(float _sliderValue) {
		updateIndexByDrag = true;
		desiredSwitchSlider = _sliderValue;
		switchSlider = _sliderValue;
	}
	
	public virtual void SetSliderAtOrderIndex(int _index) {
		updateIndexByDrag = false;
		desiredSwitchSlider = switchSliderUnitSize * _index;
		switchSlider = desiredSwitchSlider;
		switchOrderIndex = _index;
	}
	
	public virtual int GetSwitchOrderIndexByCameraIndex(object _index) {
		for (int i = 0; i < switchOrder.Length; i++) {
			if (object.Equals(switchOrder[GetSwitchOrderIndex(i)], _index))
				return i;
		}
		return -1;
	}

}

[Serializable]
[ExecuteInEditMode]
public class CameraAngleSwitcher : MonoBehaviour {

	public int groupIndex;
	public CameraAngleSwitcherGroupData[] groupData = new CameraAngleSwitcherGroupData[0];
	[HideInInspector]
	public Texture2D buttonLeftTexture;
	[HideInInspector]
	public Texture2D buttonRightTexture;
	private int lastGroupIndex;
	private CameraLinkManager cameraLinkManager;
	private kCameraControl currentCamera;
	private bool switchingCamera;
	private Rect sliderRect;
	private float sliderWidth = 200.0f;
	private float sliderHeight = 25.0f;
	private float toggleButtonSize = 20.0f;
	private float toggleButtonGapSize = 5.0f;
	private Rect toggleButtonRect;
	private Rect extendedToggleButtonRect;
	private Vector2 toggleButtonPosition;
	private Texture2D iconDisabled;
	private Texture2D iconEnabled;
	private Texture2D grid;
	private bool isDragged;
	private bool mouseDown;
	private bool isCursorActive;
	private bool lastMouseDown;
	private float isCursorActiveTimer;
	private float buttonCenterLeft;
	private float buttonCenterRight;
	private float sliderCursorPositionX;
	private float sliderCursorValue;
	private bool sliderRectContains;
	private bool useDragToSelectCamera = true;
	private TransitionStruct currentTransition;
	private float currentAlpha;
	private float desiredAlpha;
	private bool isTransitionWithinGroup;
	private bool gotTransitionWithinGroup;

	public virtual void Start(){
		if (k.cameraManager == null)
			k.cameraManager = (kCameraManager) FindObjectOfType(typeof(kCameraManager));
		currentTransition = k.cameraManager.GetCurrentTransition();
		if (Application.isPlaying) {
			if (!cameraLinkManager)
		        cameraLinkManager = (CameraLinkManager)FindObjectOfType(typeof(CameraLinkManager));
		}
		else{
			if (groupData.Length == 0){
				for(int i = 0; i < k.cameraManager.cameras.Length; i ++){
					AddCameraToGroup(k.cameraManager.cameras[i]);
				}
			}
		}
	   
	}

	public virtual void AddCameraToGroup(kCameraControl cameraControl) {
		int g = -1;
		for(int i = 0; i < groupData.Length; i ++){
			if (groupData[i].cameraData.Length > 0){
				if (groupData[i].cameraData[0].cameraControl.camera.cullingMask == cameraControl.camera.cullingMask)
					g = i;
				if (groupData[i].cameraData[0].cameraControl == cameraControl){
					return;
				}
			}
		}
		if (g > -1)
			groupData[g].AddCamera(cameraControl);
		else{
			this.groupData = (CameraAngleSwitcherGroupData[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(CameraAngleSwitcherGroupData), groupData, new CameraAngleSwitcherGroupData[] { new CameraAngleSwitcherGroupData(cameraControl) });
		}
	}

    public virtual void OnGUI() {
		currentAlpha = Mathf.Lerp(currentAlpha, desiredAlpha, Time.deltaTime * 10.0f);

        if (iconDisabled != null && iconEnabled != null) {

			if (groupIndex > -1 && groupIndex < groupData.Length) {

				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, currentAlpha);
				GUI.skin = kService.skinManager.GetCurrentGUISkin();
				sliderWidth = groupData[groupIndex].switchOrder.Length * toggleButtonSize + (groupData[groupIndex].switchOrder.Length - 1) * toggleButtonGapSize;
				sliderHeight = toggleButtonSize + toggleButtonGapSize;
				sliderRect = new Rect((Screen.width - sliderWidth) * 0.5f, kScreen.rect.bottom - sliderHeight, sliderWidth, sliderHeight);
				GUI.Box(sliderRect, string.Empty);
				toggleButtonPosition = Vector2.zero;
				toggleButtonPosition.x = sliderRect.x;
				toggleButtonPosition.y = sliderRect.y;
				for (int i = 0; i < groupData[groupIndex].switchOrder.Length; i++) {
					if (i == 0)
						buttonCenterLeft = toggleButtonPosition.x + toggleButtonSize * 0.5f;
					if (i == groupData[groupIndex].switchOrder.Length - 1)
						buttonCenterRight = toggleButtonPosition.x + toggleButtonSize * 0.5f;

					toggleButtonRect = new Rect(toggleButtonPosition.x, toggleButtonPosition.y, toggleButtonSize, toggleButtonSize);

					extendedToggleButtonRect = new Rect(toggleButtonRect.x - toggleButtonGapSize * 0.5f, toggleButtonRect.y, toggleButtonRect.width + toggleButtonGapSize, toggleButtonRect.height);
					GUI.Box(toggleButtonRect, new GUIContent((i == groupData[groupIndex].switchOrderIndex) ? iconEnabled : iconDisabled), "Settings Toggle Icon");

					toggleButtonPosition.x = toggleButtonPosition.x + toggleButtonSize;
					toggleButtonPosition.x = toggleButtonPosition.x + toggleButtonGapSize;

					if (isCursorActive && extendedToggleButtonRect.Contains(Event.current.mousePosition)) {
						if (Event.current.type == EventType.MouseUp) {
							groupData[groupIndex].SetSliderAtOrderIndex(i);
							SwitchCameraAtOrder(i);
						}
						else if (Event.current.type == EventType.MouseDrag) {
							sliderCursorPositionX = Event.current.mousePosition.x;
							sliderCursorPositionX = Mathf.Clamp(sliderCursorPositionX, buttonCenterLeft, buttonCenterRight);
							sliderCursorValue = buttonCenterRight > buttonCenterLeft ? (sliderCursorPositionX - buttonCenterLeft) / (buttonCenterRight - buttonCenterLeft) : 0f;
							if (useDragToSelectCamera) {
								groupData[groupIndex].SetSlider(sliderCursorValue);
							}
						}
					}
				}
			}
			
	    }
		else {
			 if(kService.skinManager.IsInitialized())
		       	LoadIcons();
		}
        sliderRectContains = sliderRect.Contains(kUtils.ReverseY(Input.mousePosition));
        if (Input.touchCount == 1)
            mouseDown = true;
        else
            mouseDown = false;

        if (mouseDown) {
            if (sliderRectContains) {
                isDragged = true;
            }
        }
        else
            isDragged = false;

		kService.input.SetGUIDragging(isDragged);

		if (Event.current.type == EventType.MouseDown && sliderRect.Contains(Event.current.mousePosition))
			isCursorActive = true;

		if (isCursorActive)
			isCursorActiveTimer += Time.deltaTime;
		else
			isCursorActiveTimer = 0;

		if (Event.current.type == EventType.MouseUp)
			isCursorActive = false;

		if (lastMouseDown != isCursorActive && isCursorActiveTimer > 0.5f)
			lastMouseDown = isCursorActive;
    }

	public virtual void LoadIcons(){
		try {
			string prefix = string.Empty;
			prefix = kSkinManager.skin.prefix + kConstants.SETTING_TOGGLE_IMAGE_PREFIX;
			iconDisabled = k.skinManager.LoadAsset(prefix + " " + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
			iconEnabled = k.skinManager.LoadAsset(prefix + " " + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
        } catch (Exception) {
		}
    }

	public virtual bool IsTransitionWithinGroup(){
		if (!gotTransitionWithinGroup){
			isTransitionWithinGroup = GetGroupIndex(currentTransition.fromCamera) == GetGroupIndex(currentTransition.toCamera);
			gotTransitionWithinGroup = true;
		}
		return isTransitionWithinGroup;
	}

	public virtual int GetGroupIndex(kCameraControl cameraControl){
		for (int i = 0; i < groupData.Length; i++) {
			for(int j = 0; j < groupData[i].cameraData.Length; j ++){
				if (groupData[i].cameraData[j].cameraControl == cameraControl)
					return i;
			}
		}
		return -1;
	}

	public virtual void Update() {
		if (Application.isPlaying) {
			currentCamera = k.cameraManager.GetCurrentCamera();
			currentTransition = k.cameraManager.GetCurrentTransition();
			UpdateCurrentMetrics();
			if (currentTransition != null && !IsTransitionWithinGroup())
				desiredAlpha = 0;
			else{
				gotTransitionWithinGroup = false;
				desiredAlpha = 1;
			}
		}else {
			for (int i = 0; i < groupData.Length; i++) {
				groupData[i].Update();
				if (groupData[i].switchOrder.Length < groupData[i].cameraData.Length) {
					if (groupData[i].switchOrder.Length == 0)
						groupData[i].switchOrder = (int[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(int), groupData[i].switchOrder, new int[1]);
					if (groupData[i].switchOrder.Length > 0) {
						int editedGroupIndex = groupIndex;
						groupIndex = i;
						UpdateCurrentMetrics(groupData[i].cameraData[groupData[i].switchOrder[groupData[i].switchOrder.Length - 1]].cameraControl);
						groupIndex = editedGroupIndex;
						float lowestDistance = Mathf.Infinity;
						int lowestDistanceValueIndex = -1;
						float lowestAngle = Mathf.Infinity;
						int lowestAngleValueIndex = -1;
						for (int j = 0; j < groupData[i].cameraData.Length; j ++){
						    if (!IsIntInArray(j, groupData[i].switchOrder))
						    {
							    if (lowestDistance > groupData[i].cameraData[j].GetCurrentDistance()) {
									lowestDistance = groupData[i].cameraData[j].GetCurrentDistance();
									lowestDistanceValueIndex = j;
								}
								if (lowestAngle > groupData[i].cameraData[j].GetCurrentAngle()) {
									lowestAngle = groupData[i].cameraData[j].GetCurrentAngle();
									lowestAngleValueIndex = j;
								}
						    }

						}
						if (lowestAngleValueIndex > -1) {
							groupData[i].switchOrder = (int[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(int), groupData[i].switchOrder, new int[] { lowestAngleValueIndex });
	
						}
					}
				}
			}
		}
		for (int i = 0; i < groupData.Length; i++) {
			groupData[i].UpdateSlider();
			if (i == groupIndex) {
				for(int j = 0; j < groupData[i].cameraData.Length; j ++){
					Debug.DrawLine(groupData[i].cameraData[j].cameraControl.GetOriginals().cameraTransform.position, groupData[i].cameraData[j].cameraControl.GetOriginals().targetTransform.position, Color.white);
				} 
				for(int j = 1; j < groupData[i].switchOrder.Length; j ++){
					Debug.DrawLine(groupData[i].cameraData[groupData[i].GetCameraIndexInOrder(j-1)].cameraControl.GetOriginals().cameraTransform.position, 
					               groupData[i].cameraData[groupData[i].GetCameraIndexInOrder(j)].cameraControl.GetOriginals().cameraTransform.position, Color.green);
				}
			}
		}
	}

	public virtual bool IsIntInArray (int _int, int[] _array){
		for (int i = 0; i < _array.Length; i ++){
			if (_array[i] == _int)
				return true;
		}
		return false;
	}

	public virtual void UpdateCurrentMetrics(){
		UpdateCurrentMetrics(currentCamera);
	}

	public virtual void UpdateCurrentMetrics(kCameraControl _currentCamera){
		
		UpdateIndexes ();
		Vector3 currentCameraRelativePosition = _currentCamera.transform.position - _currentCamera.target.position;
		currentCameraRelativePosition.y = 0;
		
		Vector3 betaCameraRelativePosition = Vector3.zero;
		for (int j = 0; j < groupData[groupIndex].cameraData.Length; j ++){
			if (groupData[groupIndex].cameraData[j].cameraControl != _currentCamera){
				betaCameraRelativePosition = groupData[groupIndex].cameraData[j].cameraControl.transform.position - groupData[groupIndex].cameraData[j].cameraControl.target.position;
				betaCameraRelativePosition.y = 0;
				
				groupData[groupIndex].cameraData[j].SetCurrentAngle(Vector3.Angle(currentCameraRelativePosition, betaCameraRelativePosition));
				groupData[groupIndex].cameraData[j].SetCurrentDistance(Vector3.Distance(_currentCamera.target.position, groupData[groupIndex].cameraData[j].cameraControl.target.position));
			}
			else {
				groupData[groupIndex].cameraData[j].SetCurrentAngle(-1);
				groupData[groupIndex].cameraData[j].SetCurrentDistance(-1);
			}
		}
		
		float lowestAngle = 360.0f;
		int cameraToSwitchIndex = -1;
		for (int j = 0; j < groupData[groupIndex].cameraData.Length; j ++){
			if (Mathf.Abs(groupData[groupIndex].cameraData[j].GetCurrentAngle()) < lowestAngle && groupData[groupIndex].cameraData[j].GetCurrentAngle() > 0){
				lowestAngle = Mathf.Abs(groupData[groupIndex].cameraData[j].GetCurrentAngle());
				cameraToSwitchIndex = j;
			}
			groupData[groupIndex].cameraData[j].SetTheClosest(false);
		}
		if (cameraToSwitchIndex > -1) {
			groupData[groupIndex].cameraData[cameraToSwitchIndex].name = groupData[groupIndex].cameraData[cameraToSwitchIndex].cameraControl.name + "*";
			groupData[groupIndex].cameraData[cameraToSwitchIndex].SetTheClosest(true);
		}
	}
	
	public virtual void UpdateIndexes() {
		if (currentTransition == null) {
			for (int i = 0; i < groupData.Length; i++) {
				for (int j = 0; j < groupData[i].cameraData.Length; j++) {
					if (groupData[i].cameraData[j].cameraControl == currentCamera) {
						groupIndex = i;
						groupData[groupIndex].cameraIndex = j;
						if (groupData[groupIndex].switchOrderIndex != groupData[groupIndex].GetSwitchOrderIndexByCameraIndex(j))
							groupData[groupIndex].switchOrderIndex = groupData[groupIndex].GetSwitchOrderIndexByCameraIndex(j);
						return;
					}
				}
			}
		}
	}

    public virtual void SwitchCameraAtOrder(int orderIndex) {
				SwitchCamera(groupData[groupIndex].GetCameraIndexInOrder(orderIndex));
		}
	
		public virtual void SwitchCamera(int cameraIndex) {
				groupData[groupIndex].cameraIndex = cameraIndex;
				SwitchCamera(groupData[groupIndex].cameraData[groupData[groupIndex].cameraIndex].cameraControl);
		}
	
		public virtual void SwitchCamera(kCameraControl cameraTo){
				if (cameraLinkManager != null){
						switchingCamera = true;
						cameraLinkManager.SwitchCamera(cameraTo.name);
				}
		}

	public virtual void OnCameraChanged(object[] _params){
		switchingCamera = false;
		currentCamera = k.cameraManager.GetCurrentCamera();
		UpdateIndexes();
	}
}
