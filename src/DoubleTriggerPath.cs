/*
 * Detects a swipe between two DoubleTrigger volumes and reports it as active for a limited time.
 * Touching one side arms the path for trackTime. Touching the opposite side before that runs out
 * puts it on track, and each later switch of side restarts the intervalTime window. Update returns
 * true while that window is open; when it closes, TimerCheck clears both triggers and returns the
 * path to idle.
 */
using UnityEngine;

[System.Serializable]
public class DoubleTriggerPath {
	public enum Status {
		NONE, LEFT, RIGHT
	}

	public string name;
	public DoubleTrigger leftTrigger;
	public DoubleTrigger rightTrigger;
	public Status status;
	public Status readyStatus;
	public bool isOnTrack = false;
	public string startFuncName;
	public string endFuncName;
	private float timer = 0f;
	public float intervalTime = 1f;
	private float trackTimer = 0f;
	public float trackTime = 1f;

	public virtual void Start() {}
	public virtual bool Update(float deltaTime) {
		if (isOnTrack) {
			if (leftTrigger.isCheck && rightTrigger.isCheck) {
				if (status == Status.NONE) {
					return false;
				}
				return TimerCheck(deltaTime);
			} else if (leftTrigger.isCheck) {
				if ((status == Status.NONE) || (status == Status.RIGHT)) {
					status = Status.LEFT;
					timer = 0f;
					return TimerCheck(deltaTime);
				}
			} else if (rightTrigger.isCheck) {
				if ((status == Status.NONE) || (status == Status.LEFT)) {
					status = Status.RIGHT;
					timer = 0f;
					return TimerCheck(deltaTime);
				}
			}

			if (status == Status.NONE) {
				return false;
			}
		
			return TimerCheck(deltaTime);
		} else {
			// While left stays checked, the arm time keeps refreshing, so the left trigger must be
			// released before the right one can start the swipe; with both checked and readyStatus
			// LEFT this branch returns false.
			if (leftTrigger.isCheck) {
				if ((readyStatus == Status.NONE) || (readyStatus == Status.LEFT)) {
					readyStatus = Status.LEFT;
					trackTimer = trackTime;
					return false;
				}
				readyStatus = Status.NONE;
				status = Status.LEFT;
				isOnTrack = true;
				timer = 0f;
				return TimerCheck(deltaTime);
			}
			if (rightTrigger.isCheck) {
				if ((readyStatus == Status.NONE) || (readyStatus == Status.RIGHT)) {
					readyStatus = Status.RIGHT;
					trackTimer = trackTime;
					return false;
				}
				readyStatus = Status.NONE;
				status = Status.RIGHT;
				isOnTrack = true;
				timer = 0f;
				return TimerCheck(deltaTime);
			}

			if (readyStatus != Status.NONE) {
				trackTimer -= deltaTime;
				if (trackTimer <= 0) {
					trackTimer = 0f;
					readyStatus = Status.NONE;
				}
			}

			return false;
		}
	}

	private bool TimerCheck(float deltaTime) {
		timer += deltaTime;
		// With intervalTime 1 and 0.25-second frames, the switching frame gives 0.25 and the two
		// after it give 0.5 and 0.75, all true; the next reaches 1.0 and resets.
		if (timer >= intervalTime) {
			timer = 0f;
			leftTrigger.isCheck = false;
			rightTrigger.isCheck = false;
			status = Status.NONE;
			isOnTrack = false;
			return false;
		} else {
			return true;
		}
	}

	public void Activate() {
		leftTrigger.isReady = true;
		rightTrigger.isReady = true;
	}

	public void Reset() {
		leftTrigger.isReady = false;
		rightTrigger.isReady = false;
	}
}
