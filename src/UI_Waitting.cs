/*
 * Shows and hides a waiting overlay by playing a tween forward or back and toggling a mask, and
 * while open animates the child sprites under LedList as a chasing light. The animation coroutine
 * starts only after the opening tween finishes and stops after the closing tween finishes, and
 * each call first clears the tween's finished callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Waitting : MonoBehaviour
{
    public UIPlayTween playtween;
    public GameObject Mask;
    public Transform LedList;

    private static UI_Waitting _instance;
    public UI_Waitting()
    {
    }

    public static UI_Waitting Instance
    {
        get
        {
            // Found on first access only; stays null if no such object exists in the scene.
            if (_instance == null)
            {
                _instance = FindObjectOfType<UI_Waitting>();
            }

            return _instance;
        }
    }

    public void OpenWindow()
    {
        playtween.onFinished.Clear();
        playtween.Play(true);
        Mask.SetActive(true);
        EventDelegate.Add(playtween.onFinished, () =>
        {
            // Started by name so that StopCoroutine with the same string in CloseWindow can stop
            // it.
            StartCoroutine("LedListWaitting");
        });
    }

    public void CloseWindow(int index)
    {
        CloseWindow();
    }

    public void CloseWindow()
    {
        playtween.onFinished.Clear();
        Mask.SetActive(false);
        playtween.Play(false);
        EventDelegate.Add(playtween.onFinished, () =>
        {
            StopCoroutine("LedListWaitting");
        });
    }

    private IEnumerator LedListWaitting()
    {
        int index = 0;
        // LedList needs at least one child, or GetChild(0) fails.
        int count = LedList.childCount;
        while (true)
        {
            LedList.GetChild(index).GetComponent<UISprite>().alpha = 0.8f;

            // With 4 children at index 0, the previous child wraps to 3 and the next is 1.
            int indexlast = index - 1 < 0 ? count - 1 : index - 1;
            LedList.GetChild(indexlast).GetComponent<UISprite>().alpha = 0.5f;

            int indexnext = index + 1 > (count - 1) ? 0 : index + 1;
            LedList.GetChild(indexnext).GetComponent<UISprite>().alpha = 1;

            index = (index + 1 > (count - 1)) ? 0 : index + 1;
            // The lit position moves one child every 0.1 seconds until the coroutine is stopped.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
