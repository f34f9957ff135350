/*
 * Plays a ready/go cue each time the object is enabled. READY? shows for two seconds, then fades
 * out over 0.1s while scaling to 6x. The text then changes to GO! and fades back in while scaling
 * to normal size over 0.4s.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReadyingUI : MonoBehaviour {
    //textObj
    public GameObject textObj;

    [Header("底部布局")]
    public Transform bottomPannel;

    void OnEnable() {
        textObj.GetComponent<Text> ().text = "READY?";
        StartCoroutine(TextEffect());
    }

    IEnumerator TextEffect() {
        yield return new WaitForSeconds (2f);
        yield return StartCoroutine(FadeOut ());
        yield return StartCoroutine(FadeIn ());
        // FadeIn waits only one frame, so the outline comes back while the 0.4s fade and scale are
        // still running.
        textObj.GetComponent<Outline>().enabled = true;
    }

    //淡出
    IEnumerator FadeOut() {
        textObj.GetComponent<Outline>().enabled = false;
        Text text = textObj.GetComponent<Text> ();
        float timer = 0.1f;
        text.CrossFadeAlpha(0f, timer, false);
        textObj.transform.DOScale(new Vector3(6f, 6f, 6f), timer);
        yield return new WaitForSeconds (timer);
    }

    //淡入
    IEnumerator FadeIn() {
        Text text = textObj.GetComponent<Text> ();
        text.text = "GO!";
        float timer = 0.4f;
        text.CrossFadeAlpha (1f, timer, false);
        textObj.transform.DOScale(new Vector3(1f, 1f, 1f), timer);
        yield return null;
    }
}
