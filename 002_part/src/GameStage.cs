using UnityEngine;
using DG.Tweening;

/// <summary>
/// The running stage: reads the player's touch, pauses and restarts the robot, floors and sprockets,
/// and ends the run once.
/// </summary>
public class GameStage : MonoBehaviour {

	public static GameStage instance;

	public bool gamePaused = false;
	public TouchInfo touchInfo = new TouchInfo();
	public GameObject sprocketContainer;
	public MainRobotControls mainRobotControls;

	// EndGame is called on every frame near the path's end, so it acts once a run.
	private bool gameEnded = false;
	private float endScreenDelay = 1.5f;

	void Awake () {
		// The first instance wins; later ones do not replace it.
		if (instance == null) {
			instance = this;
		}
	}

	void Start () {
		// Keeps the robot's placed pose so a restart can put it back.
		mainRobotControls.SetStartState();
	}

	void Update () {
		bool down = Input.touchCount > 0 || Input.GetMouseButton(0);

		if (down) {
			Vector3 point = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
			touchInfo.Press(point, MainGame.instance.gameCamera, gamePaused);

			// The tap marker sits in screen space, centred on the screen.
			GameScreens.instance.SetTapPosition(new Vector3(point.x - Screen.width * 0.5f, point.y - Screen.height * 0.5f, 0f));
			GameScreens.instance.ShowTapSpot();
		} else if (touchInfo.isPressed()) {
			touchInfo.Clear();
			GameScreens.instance.HideTapSpot();
		}
	}

	public MainRobotControls GetRobot () {
		return mainRobotControls;
	}

	public TouchInfo GetTouchInfo () {
		return touchInfo;
	}

	public void PauseGame () {
		gamePaused = true;
		mainRobotControls.Pause(true);
	}

	public void UnPauseGame () {
		gamePaused = false;
		mainRobotControls.Unpause(true);
	}

	public void RestartGame () {
		foreach (FloorSegment floorSegment in MainGame.instance.GetGameFloor().GetComponentsInChildren<FloorSegment>(true)) {
			floorSegment.Restart();
		}
		foreach (Sprocket sprocket in sprocketContainer.GetComponentsInChildren<Sprocket>(true)) {
			sprocket.Restart();
		}
		mainRobotControls.Restart();

		gameEnded = false;
	}

	public void EndGame (bool won) {
		if (gameEnded) {
			return;
		}
		gameEnded = true;

		if (won) {
			mainRobotControls.GameWin();
			MainGame.instance.GameWinStart();
			MainGame.instance.camMount.LevelCompleted();
		} else {
			mainRobotControls.GameLose();
			MainGame.instance.GameLoseStart();
		}

		// The robot slows and the camera turns to it before the end screen shows.
		DOVirtual.DelayedCall(endScreenDelay, () => {
			if (won) {
				MainGame.instance.GameWin();
			} else {
				MainGame.instance.GameLose();
			}
			PauseGame();
		});
	}
}
