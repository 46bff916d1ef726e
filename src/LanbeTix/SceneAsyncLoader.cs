/*
 * Loads a named scene asynchronously from a GameObject that survives scene changes, and sets
 * isLoaded once loading finishes so callers can poll it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix {
  public class SceneAsyncLoader : MonoBehaviour {
    public static SceneAsyncLoader Create( string sceneName ) {
      var go = new GameObject( "SceneAsyncLoader" );
      // Keeps the loader alive through the scene switch, so isLoaded can still be read afterwards.
      DontDestroyOnLoad( go );
      var sc = go.AddComponent<SceneAsyncLoader>();
      sc.sceneName = sceneName;
      return sc;
    }


    private string sceneName { get; set; }

    public bool isLoaded { get; private set; }

    void Awake() {
      // Awake runs inside AddComponent, before Create assigns sceneName. Start runs later, so the
      // coroutine sees the assigned name.
      isLoaded = false;
    }

    void Start() {
      StartCoroutine( "LoadLevel" );
    }

    void Update() {
    }

    IEnumerator LoadLevel() {
      AsyncOperation async = Application.LoadLevelAsync( sceneName );
      // Resumes only after the load operation has completed.
      yield return async;
      isLoaded = true;
    }
  }
}
