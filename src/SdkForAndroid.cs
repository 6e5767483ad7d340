/*
 * Android bridge for the platform SDK. The constructor fetches the current Unity activity once
 * through UnityPlayer.currentActivity. Each override logs a line and then invokes the Java method
 * of the same name on that activity. All calls go through Call, which skips the call when no
 * activity object was obtained and turns any exception into a warning, so a missing Java method is
 * logged instead of propagating.
 */
using UnityEngine;

/// <summary>
/// 安卓调用方法 
/// </summary>
public class SdkForAndroid : SdkBase
{
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;

    public SdkForAndroid()
    {
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // jc and jo are kept for the lifetime of the object and not disposed, so every call reuses
        // the same activity reference.
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    private void Call(string funcName, params object[] args)
    {
        try
        {
            if (jo != null)
            {
                // The args array is passed to AndroidJavaObject.Call, which looks up the Java
                // method by name and argument types.
                jo.Call(funcName, args);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    //调用小图广告AD_Banner_Static
    public override void showBannerStatic()
    {
        Debug.Log("norroro SdkForAndroid showBannerStatic()");
        Call("showBannerStatic");
    }
    //调用插屏广告（静态）
    public override void showInsertStatic()
    {
        Debug.Log("norroro SdkForAndroid showInsertStatic()");
        Call("showInsertStatic");
    }
    public override void showNativeStatic()
    {
        Debug.Log("norroro SdkForAndroid showNativeStatic()");
        Call("showNativeStatic");
    }
    public override void showNativeHallStatic()
    {
        Debug.Log("norroro SdkForAndroid showNativeHallStatic()");
        Call("showNativeHallStatic");
    }
    public override void showVideoStatic()
    {
        Debug.Log("norroro SdkForAndroid showVideoStatic()");
        Call("showVideoStatic");
    }
    public override void closeBannerStatic()
    {
        Debug.Log("norroro SdkForAndroid closeBannerStatic()");
        Call("closeBannerStatic");
    }
    public override void onPressBack()
    {
        Debug.Log("norroro SdkForAndroid onPressBack()");
        Call("onPressBack");
    }
    public override void getModuleFlag()
    {
        Debug.Log("norroro SdkForAndroid getModuleFlag()");
        Call("getModuleFlag");
    }

    public override void sendEvent(string eventMsg)
    {
        Debug.Log("norroro SdkForAndroid sendEvent()");
        // This override passes eventMsg to the Java sendEvent as a single string argument.
        Call("sendEvent", eventMsg);
    }

    public override void payPlatform(string orderID, string pName, string param, int money, int flag)
    {
        Debug.Log("norroro SdkForAndroid payPlatform()");
        Call("payPlatform");
    }

    public override void login()
    {
        Debug.Log("norroro SdkForAndroid login()");
        Call("login");
    }
}
