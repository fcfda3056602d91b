/*
 * Waits 0.1 seconds after Start, then loads the scene that comes after the active one in build
 * index order.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitSceneEntryPoint : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(LoadNextScene());
    }

    private IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
