/*
 * Turns a tap into opening the platform leaderboard screen. Update tracks a press, marks it as a
 * drag once the pointer moves more than 0.25 world units vertically, and on release calls
 * GooglePlay.ShowLeaderboardUI only if no drag happened.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class googleLeaderContainer : MonoBehaviour {

    private Vector3 startPos;
    private Vector3 endPos;
    public bool isMouseDown;
    private bool isMouseMoved;

    private void Start() {

    }

    
    /// <summary>
    /// The press is read from global mouse input, not hit-tested against this object, so a tap
    /// anywhere while this component is enabled opens the leaderboard. The drag state is also
    /// shared through DataManager.isContainerMoving.
    /// </summary>
    void Update() {
        if (this.isMouseDown == false) {
            if (Input.GetMouseButtonDown(0)) {
                this.startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                this.isMouseDown = true;

                this.isMouseMoved = false;
            }
        } else {
            this.endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            float yValue = Mathf.Abs(this.startPos.y - this.endPos.y);
            if (yValue > 0.25f) {
                DataManager.isContainerMoving = true;
                if (this.endPos.y > this.startPos.y) {
                    isMouseMoved = true;
                   
                } else {
                    isMouseMoved = true;
                    
                }
                this.startPos = this.endPos;
            }

            if (Input.GetMouseButtonUp(0)) {
                this.isMouseDown = false;
                DataManager.isContainerMoving = false;
            }

            if (Input.GetMouseButtonUp(0) && this.isMouseMoved == false) {
                GooglePlay.ShowLeaderboardUI();

            }
        }
    }
}
