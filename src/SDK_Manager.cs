using UnityEngine;

/// <summary>
/// 渠道Unity层面SDK接入所有功能的控制
/// 使用说明：1.在项目中创建SDK_Manager的空对象，把和SDK_Manager.cs同级的预制体SDK_Manager拖拽到项目里面。
///           2.在游戏启动的初始场景中挂载SplashStarter.cs脚本
///           3.在其他需要触发SDK的物体上挂载ADManager.cs脚本
/// </summary>
public class SDK_Manager : MonoBehaviour
{
    private static SDK_Manager _instance;
    public static SDK_Manager instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    /// <summary>
    /// 平台SDK  跨平台实现
    /// </summary>
    private SdkBase sdk;

    [Header("默认是否显示广告按钮")]
    /// <summary>
    /// 默认是否显示广告按钮
    /// </summary>
    public bool IsShow = false;

    /// <summary>
    /// 大屏插屏页面右下角默认是否用视频广告按钮替代关闭按钮
    /// </summary>
    [Header("默认显示视频广告按钮")]
    public bool IsVideoBtn = false;

    // Use this for initialization
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }

#if UNITY_ANDROID
        sdk = new SdkForAndroid();
#endif

#if UNITY_EDITOR
        sdk = new SdkBase();
#endif
        ConfuseCode();
    }

    /// <summary>
    /// 全局页面显示小图广告
    /// </summary>
    public void ShowBanner()
    {
        sdk.showBannerStatic();
    }


    /// <summary>
    /// 大屏插屏页面静态广告
    /// </summary>
    public void ShowInsert()
    {
        sdk.showInsertStatic();
    }

    /// <summary>
    /// 大屏插屏页面显示Native原生广告
    /// </summary>
    public void ShowNative()
    {
        sdk.showNativeStatic();
    }

    /// <summary>
    /// 小屏原生页面显示Native原生广告
    /// </summary>
    public void ShowNativeHall()
    {
        sdk.showNativeHallStatic();
    }

    /// <summary>
    /// 大屏插屏页显示静态视频广告（AD_Video_Static 预制体）
    /// </summary>
    public void ShowVideoStatic()
    {
        sdk.showVideoStatic();
    }

    /// <summary>
    /// 全局页面关闭小图广告
    /// </summary>
    public void CloseBanner()
    {
        sdk.closeBannerStatic();
    }
    public void OnPressBack()
    {
        sdk.onPressBack();
    }

    public void GetModuleFlag()
    {
        sdk.getModuleFlag();
    }

    public void SendEvent(string eventMsg)
    {
        sdk.sendEvent(eventMsg);
    }

    public void PayPlatform(string orderID, string pName, string param, int money, int flag)
    {
        sdk.payPlatform(orderID, pName, param, money, flag);
    }

    public void Login()
    {
        sdk.login();
    }

    //广告静态的显示和隐藏
    public void IsShowADButton(string isOrNot = "1")
    {
        Debug.Log("norroro isOrNot == " + isOrNot);
        if (isOrNot.Equals("1"))
        {
            IsShow = true;
        }
        else  //"2"
        {
            IsShow = false;
        }
    }

    //大屏插屏页面右下角默认是否用视频广告按钮替代关闭按钮
    public void IsADButton(string isOrNot = "1")
    {
        if (isOrNot.Trim().Equals("1"))
        {
            IsVideoBtn = true;
        }
        else  //"2"
        {
            IsVideoBtn = false;
        }
    }

    public void ConfuseCode()
    {
        var count = Random.Range(10, 100000);
        var sum = 0;
        for (int i = 1; i < count; i++)
        {
            sum += i;
        }
        Debug.Log(sum);
    }
}
