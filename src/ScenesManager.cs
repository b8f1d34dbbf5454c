/*
 * Loads whole scenes by their configured names, wrapping most loads in a fade to and from the
 * shared IntersceneShadow overlay. The first instance to wake becomes the static inst other
 * scripts call. inTransition is true while a transition coroutine runs. After each wrapped load an
 * optional per-call action and then newSceneLoadedAction run. LoadStartScene takes its own path,
 * loading asynchronously and then reloading user data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0618 // Type or member is obsolete
public class ScenesManager : MonoBehaviour {



    public string introSceneName;
    public string startSceneName;
    public string levelSelectionSceneName;
    public string levelPlaySceneName;
    public string tutorialSceneName;
    public string freeLevelEditSceneName;
    public string shopSceneName;
    public string roomSelectionSceneName;
    public string randomOnlineSceneName;
    public string randomSingleSceneName;
    public string customSingleSceneName;

    public Action newSceneLoadedAction;

    public bool inTransition = false;

    public static ScenesManager inst;

    void Awake()
    {
        // Only the first instance becomes inst; a later one stays alive but isn't reachable
        // through inst.
        if (inst == null)
        {
            inst = this;
        }
    }
    // Use this for initialization
    void Start () {
        // Each scene opens by fading the overlay out over 0.3 seconds, if one exists.
        if (IntersceneShadow.inst != null)
            IntersceneShadow.inst.ShowShadow(1f, 0f, 0.3f);
    }

    public void LoadStartScene()
    {
        StartCoroutine(RestartGame());
    }

    public void LoadSinglePuzzleScene()
    {
        StartCoroutine(IntersceneEffects(() => Application.LoadLevel(randomSingleSceneName)));
    }

    public void LoadCustomSinglePuzzleScene()
    {
        StartCoroutine(IntersceneEffects(() => Application.LoadLevel(customSingleSceneName)));
    }

    public void LoadLevelSelectionScene()
    {
        StartCoroutine(IntersceneEffects(() => Application.LoadLevel(levelSelectionSceneName)));
    }

    public void LoadFreeLevelEditScene()
    {
        // Loads directly, with no fade and without setting inTransition.
        Application.LoadLevel(freeLevelEditSceneName);
    }

    public void LoadLevelPlayScene()
    {
        StartCoroutine(IntersceneEffects(() => Application.LoadLevel(levelPlaySceneName)));
    }

    public void LoadLevelPlayScene(Action _onSceneLoadAction)
    {
        StartCoroutine(IntersceneEffects(() => Application.LoadLevel(levelPlaySceneName), _onSceneLoadAction));
    }

    public void LoadShopScene()
    {
        StartCoroutine(IntersceneEffects(() => Application.LoadLevel(shopSceneName)));
    }

    public void LoadTutorialScene()
    {
        StartCoroutine(IntersceneEffects(() => Application.LoadLevel(tutorialSceneName)));
    }

    public void LoadRoomSelectionScene()
    {
        StartCoroutine(IntersceneEffects(() => Application.LoadLevel(roomSelectionSceneName)));
    }

    public void LoadRandomOnlineScene()
    {
        StartCoroutine(IntersceneEffects(() => Application.LoadLevel(randomOnlineSceneName)));
    }

    public IEnumerator IntersceneEffects(Action _action,Action nextAction = null)
    {
        inTransition = true;
        var currentSceneName = Application.loadedLevelName;

        if (IntersceneShadow.inst != null)
            IntersceneShadow.inst.ShowShadow(0f, 1f, 0.2f);

        // Waits as long as the fade-in so the scene only changes once the screen is covered.
        yield return new WaitForSeconds(0.2f);
        _action();

        // Gives the new scene time to come up before the follow-up actions run.
        yield return new WaitForSeconds(0.2f);

        // The per-call action runs before the shared newSceneLoadedAction.
        if (nextAction != null)
            nextAction();
        if(newSceneLoadedAction != null)
        {
            newSceneLoadedAction();
        }

        yield return new WaitForSeconds(0.1f);
        // The overlay may come from the new scene; if no IntersceneShadow ever sets its inst, this
        // keeps waiting and inTransition stays true.
        while (IntersceneShadow.inst == null)
        {
            yield return new WaitForEndOfFrame();
        }

        if (IntersceneShadow.inst != null)
            IntersceneShadow.inst.ShowShadow(1f, 0f, 0.2f);
        
        inTransition = false;
    }

    public IEnumerator RestartGame()
    {
        inTransition = true;
        if (IntersceneShadow.inst != null)
            IntersceneShadow.inst.ShowShadow(0f, 1f, 0.2f);

        yield return new WaitForSeconds(0.2f);
        // Loads asynchronously so the coroutine can poll isDone each frame instead of relying on a
        // fixed wait.
        var async = Application.LoadLevelAsync(startSceneName);
        while (!async.isDone)
        {
            Debug.Log("Loading scene...");
            yield return new WaitForEndOfFrame();
        }

        // As in IntersceneEffects, waits for an overlay to register before fading it out.
        while (IntersceneShadow.inst == null)
        {
            yield return new WaitForEndOfFrame();
        }

        if (IntersceneShadow.inst != null)
            IntersceneShadow.inst.ShowShadow(1f, 0f, 0.2f);

        yield return new WaitForFixedUpdate();
        // Runs only after the start scene is loaded, so HubUserInfoManager.inst must be set by
        // then.
        HubUserInfoManager.inst.LoadUserData();
        // Keeps inTransition true through the overlay's 0.2-second fade-out.
        yield return new WaitForSeconds(0.2f);
        inTransition = false;
    }

  






    // Update is called once per frame
    void Update () {
	
	}
}
#pragma warning restore CS0618 // Type or member is obsolete
