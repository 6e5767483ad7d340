/*
 * Default platform SDK that SDK_Manager creates in the editor. Each virtual method here only
 * writes a log line, so ad, payment, login and event calls are harmless there. SdkForAndroid
 * overrides each of these methods to call the Java method of the same name.
 */
using UnityEngine;

/// <summary>
/// 跨平台接口基类
/// 渠道SDK方面需的方法，这写方法不是所有平台都有对应的实现
/// 1.显示广告条（横幅）
/// 2.关闭广告条
/// 3.显示插页广告
/// 4.返回键事件
/// 5.显示原生广告
/// 6.获得模块标志值
/// 7.显示视频广告
/// </summary>
public class SdkBase
{
    public virtual void showBannerStatic()
    {
        Debug.Log("norroro SdkBase showBannerStatic()");
    }
    public virtual void showInsertStatic()
    {
        Debug.Log("norroro SdkBase showInsertStatic()");
    }
    public virtual void showNativeStatic()
    {
        Debug.Log("norroro SdkBase showNativeStatic()");
    }
    public virtual void showNativeHallStatic()
    {
        Debug.Log("norroro SdkBase showNativeHallStatic()");
    }
    public virtual void showVideoStatic()
    {
        Debug.Log("norroro SdkBase showVideoStatic()");
    }
    public virtual void closeBannerStatic()
    {
        Debug.Log("norroro SdkBase closeBannerStatic()");
    }
    public virtual void onPressBack()
    {
        Debug.Log("norroro SdkBase onPressBack()");
    }
    public virtual void getModuleFlag()
    {
        Debug.Log("norroro SdkBase getModuleFlag()");
    }
    public virtual void sendEvent(string eventMsg)
    {
        // Only the call itself is logged; eventMsg is not included in the output.
        Debug.Log("SdkBase sendEvent()");
    }
    public virtual void payPlatform(string orderID, string pName, string param, int money, int flag)
    {
        // The order, product, amount and flag arguments are ignored here; only the call is logged.
        Debug.Log("norroro SdkBase payPlatform()");
    }
    public virtual void login()
    {
        Debug.Log("norroro SdkBase login()");
    }
}
