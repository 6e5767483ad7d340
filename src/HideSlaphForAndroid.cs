/*
 * Keeps itself alive across scene loads, waits one frame and then half a second, and on Android
 * calls the HideSplash Java method on the current Unity activity before destroying itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 解决非Flash接入方式版本的Init_Splash界面显示超长时间的问题
/// 这套方案是在SDK_Manager钩在场景最上方，这个脚本挂载到Init_Splash场景中，
/// 副作用是第一次安装打开游戏时，加载时间会变长并且Init_Splash会闪一下才进去游戏
/// </summary>
public class HideSlaphForAndroid : MonoBehaviour
{
    void Awake()
    {
        // Surviving the scene change lets the delayed OnFinish still fire after the splash scene
        // is replaced.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        StartCoroutine(LoadSence());
    }

    IEnumerator LoadSence()
    {
        yield return 0;
        // Invoke finds the method by its name, so renaming OnFinish stops the splash from being
        // hidden.
        Invoke("OnFinish", 0.5f);
    }


    void OnFinish()
    {
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("HideSplash");
            }
        }
        Destroy(gameObject);
    }
}
