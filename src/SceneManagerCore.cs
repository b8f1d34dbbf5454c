/*
 * Keeps one active screen object and swaps it for another, fading the old one out and the new one
 * in through SceneElementShadow when present. currentScreen can be set in the inspector as the
 * screen shown first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


#pragma warning disable CS0618 // Type or member is obsolete
public class SceneManagerCore : MonoBehaviour {

    public GameObject currentScreen;


    void Start()
    {

    }


    public void ChangeScreen(GameObject _go)
    {
        // Uses 0.3 seconds for each half of the switch.
        StartCoroutine(SwitchToNewScreen(_go, 0.3f));
    }


    public void ChangeScreen(GameObject _go, float t)
    {
        StartCoroutine(SwitchToNewScreen(_go,t));
    }

    public IEnumerator SwitchToNewScreen(GameObject _go,float t){
        // Switching to the screen already shown is ignored.
        if (currentScreen != null && _go == currentScreen)
        {
            yield break;
        }

        if (currentScreen != null)
        {
            var _shadow = currentScreen.GetComponent<SceneElementShadow>();
            // Screens without a SceneElementShadow are hidden or shown at once with no wait.
            if (_shadow != null)
            {
                _shadow.ShowShadow(1f, 0f,t);
                while (_shadow.active)
                {
                    yield return new WaitForFixedUpdate();
                }


            }
            currentScreen.SetActive(false);
        }


        // Set before the fade-in, so overlapping calls treat the new screen as current.
        currentScreen = _go;
        _go.SetActive(true);

        var _shadow1 = _go.GetComponent<SceneElementShadow>();
        if (_shadow1 != null)
        {
            _shadow1.ShowShadow(0f, 1f, t);
            while (_shadow1.active)
            {
                yield return new WaitForFixedUpdate();
            }


        }

    }


     
    void Update()
    {

    }


}
#pragma warning restore CS0618 // Type or member is obsolete
