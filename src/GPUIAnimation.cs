/*
 * Handles the pause menu's UI events: it plays named clips on this object's Animation, hides the
 * panels before resuming, and forwards a reset to GPManager.
 */
using UnityEngine;

public class GPUIAnimation : MonoBehaviour {
    public GameObject GamePlayManager, Window_menu;

    public void PlayAnimation(string name) {
        GetComponent<Animation>().Play(name);
    }

    public void ResumeGame() {
        GamePlayManager.SetActive(false);
        Window_menu.SetActive(false);
        GPManager.instance.ResumeGame();
    }

    public void ResetGame() {
        GPManager.instance.ResetGame();
    }
}
