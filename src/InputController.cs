/*
 * Relays gesture commands to listeners: FireEvent raises inputEvents with a Command, which
 * CentralNumberController handles. A subscriber must be attached before any command is fired.
 */
using UnityEngine;
using System.Collections;

public class InputController : MonoBehaviour {
    public delegate void InputHandler(Command command);
    public event InputHandler inputEvents;

    public enum Command
    {
        COMMAND_RIGHT_UP,
        COMMAND_RIGHT_DOWN,
        COMMAND_LEFT_UP,
        COMMAND_LEFT_DOWN,
        COMMAND_PLUS,
        COMMAND_MINUS,
        COMMAND_MULTIPLY,
        COMMAND_SPLIT
    }

    private float timer;
    private bool isFireReady = true;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public void FireEvent(Command command)
    {
        inputEvents(command);
    }

    /// <summary>
    /// Adds each frame's delta time until the given number of seconds is reached, then marks firing
    /// as ready again.
    /// </summary>
    IEnumerator FireCoolDown(float time)
    {
        timer = 0;

        while (timer < time)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        isFireReady = true;
    }
}
