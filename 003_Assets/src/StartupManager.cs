/*
 * Waits frame by frame until LocalizationManager reports ready, then loads the MenuScreen scene;
 * the manager's instance must already exist.
 */
using System.Collections;
using UnityEngine;

public class StartupManager : MonoBehaviour
{
    IEnumerator Start ()
    {
        while (LocalizationManager.instance.GetIsReady () == false)
        {
            yield return null;
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene("MenuScreen");
    }
}
