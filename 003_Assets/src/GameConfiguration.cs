/*
 * Scene-persistent component that registers itself as instance, activates the logger object only
 * in debug builds and sets the target frame rate to 60.
 */
using UnityEngine;

public class GameConfiguration : MonoBehaviour
{
    [SerializeField] private GameObject _SRLogger;

    public static bool DebugMode => Debug.isDebugBuild;

    public static GameConfiguration instance;

    [SerializeField] private bool _useNotifications = true;
    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        _SRLogger.SetActive(DebugMode);
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
    }
}
