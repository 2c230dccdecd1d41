/*
 * Routes gestures and keyboard shortcuts to InputController commands. DoubleTriggerManager
 * delivers detections here by message name. Plus, Minus and Multiply are registered with
 * KinectGestureCharger in group 0 and fire only after 0.6 seconds of charging, while the arrow
 * keys fire rotate commands at once. The plus, minus, multiply and rotate events check the static
 * lockDic and send nothing until SetUnlock or SetUnlockAll enables them.
 */
using UnityEngine;
using System.Collections.Generic;

public class KinectGestureController : MonoBehaviour {

	DoubleTriggerManager dtm;
	TriggerPathManager tpm;
	KinectGestureFilter filter;
	KinectGestureCharger charger;
	InputController inputController;

	/// <summary>
	/// Tracks, per gesture name, whether its key was held last frame, so Remove is sent only on the
	/// release frame.
	/// </summary>
	Dictionary<string, bool> wasCharging = new Dictionary<string, bool>();

	public const string PLUS = "PLUS";
	public const string MINUS = "MINUS";
	public const string MULTIPLY = "MULTIPLY";
	public const string ROTATE = "ROTATE";
	/// <summary>
	/// Static, so the unlock state is shared by all instances and reachable without one; each Start
	/// resets every entry to false.
	/// </summary>
	static Dictionary<string, bool> lockDic = new Dictionary<string, bool>();

	// Use this for initialization
	void Start () {
		dtm = GetComponent<DoubleTriggerManager>();
		tpm = GetComponent<TriggerPathManager>();
		filter = GetComponent<KinectGestureFilter>();
		charger = GetComponent<KinectGestureCharger>();
		inputController = GameObject.Find("MainController").GetComponent<InputController>();

		lockDic[PLUS] = false;
		lockDic[MINUS] = false;
		lockDic[MULTIPLY] = false;
		lockDic[ROTATE] = false;

		wasCharging["Plus"] = false;
		wasCharging["Minus"] = false;
		wasCharging["Multiply"] = false;
	}

	// Update is called once per frame
	void Update () {
		// The left arrow acts on release and the right arrow on press; left calls RotateRight
		// (COMMAND_RIGHT_UP) and right calls RotateLeft (COMMAND_RIGHT_DOWN).
		if (Input.GetKeyUp(KeyCode.LeftArrow)) {
			RotateRight(new RepeatTriggerPath());
		}
		if (Input.GetKeyDown(KeyCode.RightArrow)) {
			RotateLeft(new RepeatTriggerPath());
		}

		// The block is registered on the press frame and KeyboardCharge below charges it in the
		// same frame, so holding P for about 0.6 seconds fires PlusEvent.
		if (Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.P)) {
			Plus(new SimpleTriggerPath{name="Plus"});
		}

		if (Input.GetKeyDown(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.O)) {
			MinusCheck("Minus");
		}

		if (Input.GetKeyDown(KeyCode.KeypadMultiply) || Input.GetKeyDown(KeyCode.I)) {
			Multiply(new SimpleTriggerPath{name="Multiply"});
		}

		// All three gestures share group 0 at priority 0, so pressing O while P is charging
		// replaces the Plus block, and Minus charges from zero.
		KeyboardCharge(KeyCode.KeypadPlus, KeyCode.P, "Plus");
		KeyboardCharge(KeyCode.KeypadMinus, KeyCode.O, "Minus");
		KeyboardCharge(KeyCode.KeypadMultiply, KeyCode.I, "Multiply");
	}

	private void KeyboardCharge(KeyCode code1, KeyCode code2, string gestureName) {
		if (Input.GetKey(code1) || Input.GetKey(code2)) {
			// Charge is private on the charger, so it is reached by message; the charger adds this
			// frame's time to the blocks with this name.
			charger.SendMessage("Charge", gestureName, SendMessageOptions.DontRequireReceiver);
			wasCharging[gestureName] = true;
		} else {
			if (wasCharging[gestureName]) {
				charger.SendMessage("Remove", gestureName, SendMessageOptions.DontRequireReceiver);
			}
			wasCharging[gestureName] = false;
		}
	}

	public static void SetUnlock(string gestureName, bool active) {
		lockDic[gestureName] = active;
	}
	public static bool GetUnlock(string gestureName) {
		// Throws KeyNotFoundException for a name that neither Start nor SetUnlock has added.
		return lockDic[gestureName];
	}
	public static void SetUnlockAll(bool active) {
		lockDic[PLUS] = active;
		lockDic[MINUS] = active;
		lockDic[MULTIPLY] = active;
		lockDic[ROTATE] = active;
	}

	private void Minus(SimpleTriggerPath stp) {
		string jointName = string.Empty;
		string handName = string.Empty;
		Vector3 v = Vector3.zero;
		// Names other than Minus_Left and Minus_Right leave empty joint names and a zero vector.
		if (stp.name == "Minus_Left") {
			jointName = "ElbowLeft";
			handName = "HandLeft";
			v = Vector3.right;
		} else if (stp.name == "Minus_Right") {
			jointName = "ElbowRight";
			handName = "HandRight";
			v = Vector3.left;
		}
		filter.CheckDirection(jointName, handName, v, 25.0f, 0.05f, 0.1f, gameObject, "MinusCheck", stp.name);
	}

	private void MinusCheck(string gestureName) {
		Debug.Log("minus ready to charge");
		// The gesture name passed in becomes the argument that MinusEvent receives once charging
		// completes.
		charger.Register(0, 0, "Minus", "MinusEvent", gestureName, 0.6f);
	}

	private void MinusEvent(string gestureName) {
		// Charging still completes while locked; the finished block is removed and no command is
		// sent.
		if (!lockDic[MINUS]) {
			return;
		}

		Debug.Log("Minus: " + gestureName);
		inputController.FireEvent(InputController.Command.COMMAND_MINUS);
	}

	private void Multiply(SimpleTriggerPath stp) {
		charger.Register(0, 0, "Multiply", "MultiplyEvent", stp.name, 0.6f);
	}

	private void MultiplyEvent() {
		if (!lockDic[MULTIPLY]) {
			return;
		}

		Debug.Log("Multiply");
		inputController.FireEvent(InputController.Command.COMMAND_MULTIPLY);
	}

	private void Sum(SimpleTriggerPath stp) {
		Debug.Log("Check Sum: " + stp.name);
	}

	private void SumEvent(string gestureName) {
		Debug.Log("Sum: " + gestureName);
	}

	private void Plus(SimpleTriggerPath stp) {
		charger.Register(0, 0, "Plus", "PlusEvent", stp.name, 0.6f);
	}

	private void PlusEvent() {
		if (!lockDic[PLUS]) {
			return;
		}

		Debug.Log("Plus");
		inputController.FireEvent(InputController.Command.COMMAND_PLUS);
	}

	private void Divide(TriggerPath tp) {
		string jointName = string.Empty;
		if (tp.name == "Divide_Left") {
			jointName = "HandLeft";
		} else if (tp.name == "Divide_Right") {
			jointName = "HandRight";
		}

		// Divide does not consult lockDic.
		if (filter.CheckVelocity(jointName, Vector3.down)) {
			Debug.Log("Divide: " + tp.name);
			inputController.FireEvent(InputController.Command.COMMAND_SPLIT);
		}
	}

	private void Rotate(TriggerPath tp) {
		string jointName = string.Empty;
		Vector3 v = Vector3.zero;
		if (tp.name == "Rotate_Left_Down") {
			jointName = "HandLeft";
			v = Vector3.down;
		} else if (tp.name == "Rotate_Left_Up") {
			jointName = "HandLeft";
			v = Vector3.up;
		} else if (tp.name == "Rotate_Right_Down") {
			jointName = "HandRight";
			v = Vector3.down;
		} else if (tp.name == "Rotate_Right_Up") {
			jointName = "HandRight";
			v = Vector3.up;
		}

		// A match only logs; no command is sent.
		if (filter.CheckVelocity(jointName, v)) {
			Debug.Log("Rotate: " + tp.name);
		}
	}

	private void RotateLeft(RotateTriggerPath rtp) {
		
	}
	private void RotateRight(RotateTriggerPath rtp) {
		
	}

	private void RotateLeft(RepeatTriggerPath rtp) {
		if (!lockDic[ROTATE]) {
			return;
		}
		inputController.FireEvent(InputController.Command.COMMAND_RIGHT_DOWN);
	}
	private void RotateRight(RepeatTriggerPath rtp) {
		if (!lockDic[ROTATE]) {
			return;
		}
		inputController.FireEvent(InputController.Command.COMMAND_RIGHT_UP);
	}
}
