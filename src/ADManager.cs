/*
 * Scene component that forwards ad requests to the shared SDK_Manager instance, so buttons and
 * scene objects can trigger banner, native, video and interstitial ads without holding their own
 * SDK reference. When IsAutoManageBanner is set, the banner is shown in Start and closed in
 * OnDestroy, which ties its visibility to this object's lifetime.
 */
using UnityEngine;

public class ADManager : MonoBehaviour
{
    [Header("是否自动管理Banner")]
    public bool IsAutoManageBanner;

    // Start is called before the first frame update
    void Start()
    {
        if (IsAutoManageBanner)
        {
            // SDK_Manager.instance is only assigned in SDK_Manager.Awake, so that object must
            // already be loaded when this Start runs.
            SDK_Manager.instance.ShowBanner();
        }
    }

    private void OnDestroy()
    {
        if (IsAutoManageBanner)
        {
            SDK_Manager.instance.CloseBanner();
        }
    }

    /// <summary>
    /// 全局页面显示小图广告
    /// </summary>
    public void ShowBanner()
    {
        SDK_Manager.instance.ShowBanner();
    }

    /// <summary>
    /// 全局页面关闭小图广告
    /// </summary>
    public void CloseBanner()
    {
        SDK_Manager.instance.CloseBanner();
    }

    /// <summary>
    /// 大屏插屏页面显示Native原生广告
    /// </summary>
    public void ShowNative()
    {
        SDK_Manager.instance.ShowNative();
    }


    /// <summary>
    /// 小屏原生页面显示原生广告
    /// </summary>
    public void ShowNativeHall()
    {
        SDK_Manager.instance.ShowNativeHall();
    }

    /// <summary>
    /// 大屏插屏页显示静态视频广告（AD_Video_Static 预制体）
    /// </summary>
    public void ShowVideoStatic()
    {
        SDK_Manager.instance.ShowVideoStatic();
    }

    public void ShowInsert()
    {
        SDK_Manager.instance.ShowInsert();
    }

    public void OnPressBack()
    {
        SDK_Manager.instance.OnPressBack();
    }
}
